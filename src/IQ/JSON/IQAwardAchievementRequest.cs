/*
 * Payload naming an achievement by id; it sets no method name.
 */
namespace IQ.JSON {
    public class IQAwardAchievementRequest : IQData {
        public int id;

        public IQAwardAchievementRequest() {
        }
    }
}
