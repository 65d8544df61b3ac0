/*
 * JSON error body: an errors array whose items each carry a code and a message. The array is
 * stored as given, so it may be null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class HttpErrorResponse
    {
        [JsonConstructor]
        public HttpErrorResponse(IEnumerable<HttpError> errors)
        {
            Errors = errors;
        }

        [JsonProperty("errors")]
        public IEnumerable<HttpError> Errors { get; private set; }
    }

    public class HttpError
    {
        [JsonConstructor]
        public HttpError(string code, string message)
        {
            Code = code;
            Message = message;
        }

        [JsonProperty("code")]
        public string Code { get; private set; }

        [JsonProperty("message")]
        public string Message { get; private set; }
    }
}
