using System;
using Families.Core.Models;
using Newtonsoft.Json.Linq;

namespace Families.Core.Converters
{
    /// <summary>
    /// This convert allow to create differents type of publication
    /// </summary>
    internal class PublicationJsonCreationConverter : JsonCreationConverterBase<Publication>
    {
        /// <summary>
        /// Create the specified objectType and jObject.
        /// </summary>
        /// <returns>The create.</returns>
        /// <param name="objectType">Object type.</param>
        /// <param name="jObject">J object.</param>
        protected override Publication Create(Type objectType, JObject jObject)
        {
            // An "album" object that carries an "albums" field is read as an event; anything else,
            // including a missing "album" field, falls back to an album publication.
            if (FieldExists("album", jObject) && jObject["album"].Type == JTokenType.Object && jObject["album"]["albums"] != null)
            {
                return jObject.ToObject<PublicationEvent>();
            }
            return jObject.ToObject<PublicationAlbum>();
        }
    }
}
