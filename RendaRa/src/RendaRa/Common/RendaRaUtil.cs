/*
 * Small static helpers: the product version and build number read from PCLKit constants,
 * conversions between DateTime and Unix seconds, a query-string parser exposed as a string
 * extension, and a shared list of email host suffixes.
 */
using System;
using System.Collections.Generic;
using Windows.Storage;
using Windows.Storage.Streams;

namespace RendaRa.Common
{
    public static class RendaRaUtil
    {
        public static string GetVersion()
        {
            return PCLKit.API.PPGAPIService.PRODUCT_VERSION;
        }

        public static string GetBuildNo()
        {
            return PCLKit.API.PPGAPIService.PRODUCT_BUILD_NO;
        }

        public static long CurrentLocalTimestamp()
        {
            // Gives whole seconds since the Unix epoch, and the cast truncates the fraction, so
            // 90.9 elapsed seconds gives 90.
            return (long)(DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static DateTime TimpstampToDateTime(int timestamp)
        {
            // The result holds UTC wall-clock time but has DateTimeKind.Unspecified, so callers
            // that want local time must convert it themselves.
            return new DateTime(1970, 1, 1).AddSeconds(timestamp);
        }

        public static Dictionary<string, string> GetQueryString(this string queryString)
        {
            // Without a '?', IndexOf returns -1 and the Substring keeps the whole string, so a
            // bare "a=1&b=2" parses the same as "x?a=1&b=2".
            int split = queryString.IndexOf("?");
            queryString = queryString.Substring(split + 1, queryString.Length - split - 1);
            Dictionary<string, string> parms = new Dictionary<string, string>();
            if (!String.IsNullOrEmpty(queryString))
            {
                // Each outer pass reads one '&'-separated pair, and the outer ++pos steps past the
                // '&' that ended the inner scan. For example, "a=1&b&c=2=3" gives a:"1", b:null
                // and c:"2=3", because only the first '=' splits a pair.
                for (int l = queryString.Length, pos = 0; pos < l; ++pos)
                {
                    int valuePosStart       = pos;
                    int parameterPos        = -1;

                    // scan up to the next '&', remembering the first '='
                    for (; pos < l; ++pos)
                    {
                        char effectiveChar  = queryString[pos];
                        if (effectiveChar== '=')
                        {
                            if (parameterPos < 0)
                                parameterPos = pos;
                        }
                        else if (effectiveChar== '&')
                        {
                            break;
                        }
                    }

                    // pick up parameter and value
                    string parameter    = null;
                    string value        = null;
                    if (parameterPos >= 0)
                    {
                        parameter       = queryString.Substring(valuePosStart, parameterPos - valuePosStart);
                        value           = queryString.Substring(parameterPos + 1, pos - parameterPos - 1);
                    }
                    else
                    {
                        parameter       = queryString.Substring(valuePosStart, pos - valuePosStart);
                    }
                    // Indexer assignment means a repeated name keeps its last value instead of
                    // throwing, and an empty segment such as the middle of "a&&b" is stored under
                    // an empty-string key.
                    parms[parameter]    = value;

                    // A name without '=' ending in a trailing '&' is stored as an empty string
                    // instead of null, so "a&" gives a:"" and "a=1&" keeps a:"1".
                    if (value == null && pos == l-1 && queryString[pos] == '&')
                        parms[parameter]        = String.Empty;
                }
            }
           
            return parms;
        }
        
        /// <summary>
        /// Only the field reference is readonly; the list itself can still have entries added or
        /// removed at run time.
        /// </summary>
        public static readonly List<string> CommonEmailHosts            =new List<string>()
        {
            "@163.com", "@126.com", "@yahoo.com", "@gmail.com", "@hotmail.com", "@msn.com", "@sina.com", "sina.cn", "@qq.com"
        };
    }
}
