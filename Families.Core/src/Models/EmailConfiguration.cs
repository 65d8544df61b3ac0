/*
 * Read-only email address and its activation flag, read from the JSON keys email and activated.
 */
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class EmailConfiguration {
        [JsonConstructor]
        public EmailConfiguration(bool isActivated, string email)
        {
            IsActivated = isActivated;
            Email = email;
        }

        [JsonProperty("email")]
        public string Email { get; private set; }

        [JsonProperty("activated")]
        public bool IsActivated { get; private set; }
    }
}
