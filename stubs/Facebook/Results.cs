// Stand-in for the Facebook Unity SDK's result interfaces (Facebook.Unity.I*Result) and one result class answering them all.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult { string RequestID { get; } IEnumerable<string> To { get; } }
    public interface IShareResult : IResult { string PostId { get; } }
    public interface IAppLinkResult : IResult { string Url { get; } string Ref { get; } IDictionary<string, object> Extras { get; } }

    /// <summary>
    /// One class answers every result interface and is built from a dictionary, while the SDK has a
    /// result class per kind that reads its values from the platform's raw answer.
    /// </summary>
    internal class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult, IAppLinkResult
    {
        public Result(IDictionary<string, object> aResultDictionary)
        {
            ResultDictionary = aResultDictionary;
            RawResult = JsonConvert.SerializeObject(aResultDictionary);
        }

        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; }
        public string PostId { get; set; }
        public string Url { get; set; }
        public string Ref { get; set; }
        public IDictionary<string, object> Extras { get; set; }

        public override string ToString()
        {
            return RawResult;
        }
    }
}
