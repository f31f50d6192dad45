/*
 * Achievement list response; the constructor creates an empty list, so list is never null
 * initially.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQAchievementsResponse : IQData
    {
        public List<Achievement> list;

        public IQAchievementsResponse()
        {
            list = new List<Achievement>();
        }
    }
}
