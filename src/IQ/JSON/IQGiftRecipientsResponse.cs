/*
 * Gift recipients response listing recipient ids as integers.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQGiftRecipientsResponse : IQData
    {
        public List<int> gift_recipients;
    }
}
