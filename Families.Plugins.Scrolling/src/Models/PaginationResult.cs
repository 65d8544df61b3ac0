/*
 * Holds one page of results, made of its items and whether it is the last page, read from the JSON
 * fields "content" and "last".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Families.Plugins.Scrolling.Models
{
    public class PaginationResult<T>
    {
        [JsonConstructor]
        public PaginationResult(IEnumerable<T> payload, bool isLast)
        {
            Payload = payload;
            IsLast = isLast;
        }

        [JsonProperty("content")]
        public IEnumerable<T> Payload { get; private set; }

        [JsonProperty("last")]
        public bool IsLast { get; private set; }
    }
}
