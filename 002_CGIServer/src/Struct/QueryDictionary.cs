using System;
using System.Collections.Generic;
using System.Web;

namespace CGIServer.Struct
{
    /// <summary>The parameters of a CGI query string ("a=1&amp;b=2"), decoded; names compared without case.</summary>
    public class QueryDictionary
    {
        private Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public QueryDictionary(string queryString)
        {
            if (queryString == null)
                return;

            foreach (string pair in queryString.TrimStart('?').Split('&'))
            {
                if (pair.Length == 0)
                    continue;

                int index = pair.IndexOf('=');
                string key = HttpUtility.UrlDecode(index < 0 ? pair : pair.Substring(0, index));
                string value = index < 0 ? "" : HttpUtility.UrlDecode(pair.Substring(index + 1));
                _values[key] = value;
            }
        }

        /// <summary>The value of the parameter, null when the query has none.</summary>
        public string GetValue(string key)
        {
            string value;
            return _values.TryGetValue(key, out value) ? value : null;
        }

        public bool IsExist(string key)
        {
            return _values.ContainsKey(key);
        }
    }
}
