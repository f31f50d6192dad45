/*
 * Consume result with an ok flag; the constructor ignores its IQData argument.
 */
namespace IQ.JSON
{
    public class IQConsumeResponse : IQData
    {
        public bool ok;

        public IQConsumeResponse(IQData aData)
        {
        }
    }
}
