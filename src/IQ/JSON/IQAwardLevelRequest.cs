/*
 * Carries the level id that RequestAwardLevel takes from the reward model.
 */
namespace IQ.JSON
{
    public class IQAwardLevelRequest : IQData
    {
        public int id;

        public IQAwardLevelRequest()
        {
        }
    }
}
