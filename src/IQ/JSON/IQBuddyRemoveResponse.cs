/*
 * Result of removing a buddy, holding only an ok flag.
 */
namespace IQ.JSON
{
    public class IQBuddyRemoveResponse : IQData
    {
        public bool ok;
    }
}
