/*
 * Pairs an access token with the signed-in member's id and checks both on construction; Create is
 * a shorthand for the JSON-bound constructor.
 */
using System;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class ConnectionContext
    {
        public static ConnectionContext Create(string token, int identifier)
        {
            return new ConnectionContext(token, identifier);
        }

        [JsonConstructor]
        public ConnectionContext(string token, int id)
        {
            // A null or empty token, or an id of 0, throws ArgumentException; negative ids and
            // whitespace-only tokens pass.
            if (string.IsNullOrEmpty(token) || id == 0)
                throw new ArgumentException("The connection context has wrong identifier or empty token");
            Token = token;
            Id = id;
        }

        [JsonProperty("token")]
        public string Token { get; }

        [JsonProperty("id")]
        public int Id { get; }
    }
}
