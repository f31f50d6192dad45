/*
 * Reply to the time request holding a single unix_time value.
 */
namespace IQ.JSON
{
    public class IQTimeResponse : IQData
    {
        public int unix_time;
    }
}
