/*
 * Builds GET URLs from a base URL and an ordered list of name/value arguments; HttpArg stores a
 * null value as an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DallaRex.Tools.Http
{
    /// <summary>
    /// A GET request: the URL and its query arguments. Callers encode values themselves.
    /// </summary>
    class HttpRequestData
    {
        internal string Url { get; }

        internal List<HttpArg> HttpArgs { get; } = new List<HttpArg>();

        internal bool IsSigned { get; set; }

        internal HttpRequestData(string url)
        {
            Url = url;
        }

        internal Uri CreateUri()
        {
            if (HttpArgs.Count == 0)
            {
                return new Uri(Url);
            }
            // Arguments are joined in insertion order. A base URL that already holds "?" gets "&"
            // instead, so "a?x=1" plus k=v gives "a?x=1&k=v".
            string query = string.Join("&", HttpArgs.Select(a => a.Name + "=" + a.Value));
            return new Uri(Url + (Url.Contains("?") ? "&" : "?") + query);
        }
    }

    class HttpArg
    {
        internal string Name { get; }

        internal string Value { get; }

        internal HttpArg(string name, string value)
        {
            Name = name;
            Value = value ?? "";
        }
    }
}
