/*
 * Picture model built by Json.NET from id, name, comment count and owner. The two image Uris are
 * not part of the JSON and must be set afterwards through their setter methods.
 */
using System;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class Picture
    {
        [JsonConstructor]
        public Picture(int id, string name, int? nbComments, Member owner)
        {
            _id = id;
            Name = name;
            Owner = owner;
            // A null NbComments means no count was supplied, which is not the same as a count of
            // 0.
            NbComments = nbComments;
        }

	    private readonly int _id;


        [JsonProperty("id")]
        public int Id => _id;

        [JsonProperty("name")]
        public string Name { get; private set; }

		public Uri ImageUri { get; private set; }

        public Uri FullSizeImageUri { get; private set; }

        public void SetImageUri(Uri imageUri)
        {
            ImageUri = imageUri;
        }

	    public void SetFullSizeImageUri(Uri imageUri)
		{
			FullSizeImageUri = imageUri;
		}

        [JsonProperty("owner")]
        public Member Owner { get; private set; }

        [JsonProperty("nbComments")]
        public int? NbComments { get; private set; }

        public override bool Equals(object obj)
		{
		    if (ReferenceEquals(null, obj)) return false;

		    if (ReferenceEquals(this, obj)) return true;

		    // Requires the exact same runtime type, so a subclass instance with the same Id is not
		    // equal. Once the type matches, only Id is compared, and GetHashCode also returns Id.
		    if (obj.GetType() != GetType()) return false;

		    return Equals((Picture)obj);
		}

        protected bool Equals(Picture other)
        {
            return Id == other.Id;
        }

		public override int GetHashCode()
		{
            return Id;
		}
	}
}
