/*
 * Stored-value results: a single key and value, or a list of IQDataSaveRequest pairs, each with
 * ok.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQDataResponse : IQData
    {
        public bool ok;
        public string key;
        public string value;
    }

    public class IQMultiDataResponse : IQData
    {
        public bool ok;
        public List<IQDataSaveRequest> list;
    }
}
