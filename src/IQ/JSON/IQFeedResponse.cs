/*
 * Feed post description: name, link, picture, caption and description, plus method, id and to
 * strings, and an array of named action links.
 */
namespace IQ.JSON
{
    public class IQFeedResponse : IQData
    {
        public class ActionsInfo
        {
            public string name;
            public string link;
        }

        public string name;
        public string link;
        public string picture;
        public string caption;
        public string description;

        public string method;
        public string id;
        public string to;

        public ActionsInfo[] actions;
    }
}
