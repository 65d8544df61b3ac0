/*
 * Album model read from JSON with Newtonsoft: server metadata, a picture list, a file count kept
 * apart from that list, and a thumbnail URI whose changes raise property notifications for
 * bindings. Pictures grow only through AddPicture, which also bumps Count, and equality and
 * hashing rest on Id alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Families.Core.Converters;
using MvvmCross.Core.ViewModels;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class Album : MvxNotifyPropertyChanged, IEntity, IOwnerEntity, IPictureContainer
    {
        private readonly List<Picture> _pictures;
        private Uri _thumbnailUrl;

        [JsonConstructor]
        public Album(int id, string name, int count, IEnumerable<Picture> pictures, DateTime date, bool isMine)
        {
            Id = id;
            Name = name;
            Count = count;
            // ToList copies the incoming sequence, so later changes to the caller's collection
            // don't reach the album; null becomes an empty list so AddPicture always has a list to
            // append to.
            _pictures = pictures?.ToList() ?? new List<Picture>();
            Date = date;
            IsMine = isMine;
            ThumbailUrl = null;
        }

        /// <summary>
        /// Builds a local album the server hasn't numbered yet: Id and Count start at 0 and Date is
        /// local now, so two such albums compare equal.
        /// </summary>
        public Album(string name, bool isMine) : this(0, name, 0, new List<Picture>(), DateTime.Now, isMine)
        {
        }

        [JsonProperty("id")]
        public int Id { get; }

        [JsonProperty("date"), JsonConverter(typeof(MicrosecondEpochConverter))]
        public DateTime Date { get; private set; }

        [JsonProperty("ownsAlbum")]
        public bool IsMine { get; private set; }

        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("filesNumber")]
        public int Count { get; private set; }

        [JsonProperty("pictures")]
        public IEnumerable<Picture> Pictures
        {
            get { return _pictures; }
        }

        public Uri ThumbailUrl
        {
            get { return _thumbnailUrl; }
            private set { this.SetProperty(ref _thumbnailUrl, value); }
        }

        public void SetThumbnailUrl(Uri thumbnailUri)
        {
            ThumbailUrl = thumbnailUri;
        }

        public void AddPicture(Picture pictureToAdd)
        {
            _pictures.Add(pictureToAdd);
            // Count is not recomputed from the list: an album read with filesNumber 5 and two
            // loaded pictures ends with 3 pictures and Count 6.
            Count +=1;
        }

        protected bool Equals(Album other)
        {
            return Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The runtime types must match, so an instance of a type derived from Album never
            // equals a plain Album with the same Id.
            if (obj.GetType() != this.GetType())
                return false;
            return this.Equals((Album) obj);
        }
    }
}
