/*
 * Splits a URI query string into decoded name/value pairs, keeping their order and any duplicate
 * names; a leading '?' is dropped and an empty query yields no pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Families.Plugins.BarCodeScanner.Helpers
{
    public class UriHelper
    {
        /// <summary>
        /// Parse a collection of namevalue pairs from a uri query string
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static IEnumerable<KeyValuePair<string, string>> ParseQueryString(string query)
        {
            if (query == null)
                throw new ArgumentNullException("query");

            if (query.StartsWith("?"))
                query = query.Substring(1);

            if (string.IsNullOrEmpty(query))
            {
                return new KeyValuePair<string, string>[] { };
            }

            var queryValues = new List<KeyValuePair<string, string>>();
            // Each pass reads one segment up to the next '&'; the loop's ++i then steps past that
            // '&', so a trailing '&' adds no empty pair.
            for (var i = 0; i < query.Length; ++i)
            {
                var startIndex = i;
                var indexOfEquals = -1;

                while (i < query.Length)
                {
                    var currentChar = query[i];
                    if (currentChar == '=')
                    {
                        // Only the first '=' splits name from value, so "c=x=y" gives name "c" and
                        // value "x=y".
                        if (indexOfEquals < 0) indexOfEquals = i;
                    }
                    else if (currentChar == '&')
                    {
                        break;
                    }

                    ++i;
                }

                string name = null;
                string value = null;
                if (indexOfEquals >= 0)
                {
                    name = query.Substring(startIndex, indexOfEquals - startIndex);
                    value = query.Substring(indexOfEquals + 1, i - indexOfEquals - 1);
                }
                else
                {
                    name = query.Substring(startIndex, i - startIndex);
                }

                // A segment without '=', such as "b" in "a=1&b", gets an empty value rather than
                // null.
                if (value == null)
                {
                    value = string.Empty;
                }

                // Decoding runs after splitting, so an encoded %26 or %3D inside a name or value
                // is not treated as a separator.
                queryValues.Add(new KeyValuePair<string, string>(WebUtility.UrlDecode(name), WebUtility.UrlDecode(value)));
            }

            return queryValues;
        }
    }
}
