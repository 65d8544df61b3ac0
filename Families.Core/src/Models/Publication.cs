/*
 * Publication model holding a poster, a date read through MicrosecondEpochConverter, an album and
 * a set of pictures. Id, Album and Pictures are backed by readonly fields that only the
 * constructor assigns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Families.Core.Converters;
using Newtonsoft.Json;

namespace Families.Core.Models
{
	public class Publication : IEntity
	{
	    private readonly int _id;
	    private readonly Album _album;
	    private readonly IEnumerable<Picture> _pictures;

        [JsonConstructor]
        public Publication(Member poster, IEnumerable<Picture> pictures, int id, DateTime publishDate, Album album)
         {
             Poster = poster;
             _pictures = pictures;
             _id = id;
             _album = album;
		     PublishDate = publishDate;
         }

        [JsonProperty("id")]
        public int Id => _id;

		[JsonProperty("album")]
		public Album Album => _album;

        /// <summary>
        /// JsonIgnore keeps this property out of serialized output; its value is whatever the
        /// constructor received.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<Picture> Pictures => _pictures;

        [JsonProperty("origin")]
        public Member Poster { get; private set; }

		[JsonConverter(typeof(MicrosecondEpochConverter))]
        [JsonProperty("date")]
        public DateTime PublishDate { get; private set; }

        public override bool Equals(object obj)
		{
		    if (ReferenceEquals(null, obj)) return false;
		    if (ReferenceEquals(this, obj)) return true;
		    // Exact type check: a PublicationAlbum and a PublicationEvent with the same id are not
		    // equal, and equal instances share a hash code equal to the id.
		    if (obj.GetType() != GetType()) return false;

		    return Equals((Publication) obj);
		}

	    protected bool Equals(Publication other)
	    {
	        return _id == other._id;
	    }

	    public override int GetHashCode()
	    {
	        return _id;
	    }
	}
}
