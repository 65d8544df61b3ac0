/*
 * User profile deserialized from JSON: file usage against a limit, email settings, notification
 * level and a premium plan. NotificationLevel is the only property with a public setter, and its
 * enum is read and written by name.
 */
using System.Collections.Generic;
using Families.Core.Converters;
using Families.Core.Json.Converters;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class Profil
    {
        [JsonConstructor]
        public Profil(int maxFiles, int id, int numberOfFiles, IEnumerable<EmailConfiguration> emails, NotificationLevel notificationLevel, PremiumAccount premiumAccount)
        {
            MaxFiles = maxFiles;
            Id = id;
            NumberOfFiles = numberOfFiles;
            Emails = emails;
            NotificationLevel = notificationLevel;
            PremiumAccount = premiumAccount;
        }

        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonConverter(typeof(FamiliesStringEnumConverter))]
        [JsonProperty("notificationLevel")]
        public NotificationLevel NotificationLevel { get; set; }

        /// <summary>
        /// "files" goes through NullableIntegerConverter, so JSON null becomes 0 and a quoted
        /// number is parsed.
        /// </summary>
        [JsonProperty("files")]
        [JsonConverter(typeof(NullableIntegerConverter))]
        public int NumberOfFiles { get; private set; }

        [JsonProperty("maxFiles")]
        public int MaxFiles { get; private set; }

        [JsonProperty("emails")]
        public IEnumerable<EmailConfiguration> Emails { get; private set; }

        /// <summary>
        /// No constructor parameter carries this value; Json.NET sets it through the attributed
        /// private setter.
        /// </summary>
        [JsonProperty("nbGodfatherReward")]
        public int NbSponsorships { get; private set; }

        /// <summary>
        /// A null here is shown as the localized Free text by PremiumAccountToStringConverter.
        /// </summary>
        [JsonProperty("premiumAccount")]
        public PremiumAccount PremiumAccount { get; private set; }
    }
}
