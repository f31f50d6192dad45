/*
 * Achievement award result holding only an ok flag.
 */
namespace IQ.JSON {
    public class IQAwardAchievementResponse : IQData {
        public bool ok;

        public IQAwardAchievementResponse() {
        }
    }
}
