/*
 * Premium plan record deserialized through its constructor, holding an id and the plan type, both
 * set once.
 */
using System;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class PremiumAccount
    {
        [JsonConstructor]
        public PremiumAccount(int id, PremiumAccountType type)
        {
            Id = id;
            Type = type;
        }

        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("type")]
        public PremiumAccountType Type { get; private set; }

    }
}
