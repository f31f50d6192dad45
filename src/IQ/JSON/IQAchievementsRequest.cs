/*
 * Request whose method name is "achievements", with no other fields.
 */
namespace IQ.JSON
{
    public class IQAchievementsRequest : IQRequest
    {
        public IQAchievementsRequest()
        {
            method = "achievements";
        }
    }
}
