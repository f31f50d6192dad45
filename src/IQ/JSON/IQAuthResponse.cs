/*
 * Authentication result: salt, weekly reset countdown, round id, previous team score, created
 * flag.
 */
namespace IQ.JSON {
    public class IQAuthResponse : IQData {
        public string salt;
        public int weekly_reset_in;
        public int round_id;
        public int previous_teamscore;
        public bool created;

        public IQAuthResponse() {
        }
    }
}
