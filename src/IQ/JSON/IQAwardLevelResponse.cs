/*
 * Response with no fields; its constructor ignores its IQData argument.
 */
namespace IQ.JSON
{
    public class IQAwardLevelResponse : IQData
    {
        public IQAwardLevelResponse(IQData aData)
        {
        }
    }
}
