/*
 * Comment on a picture, read from JSON: text, the posting member, a date read through
 * MicrosecondEpochConverter and an optional picture id. Identity is the Id alone.
 */
using System;
using Families.Core.Converters;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class Comment
    {
        public Comment(int id, string text, Member poster, DateTime date, int? pictureId)
        {
            Id = id;
            Text = text;
            Poster = poster;
            Date = date;
            PictureId = pictureId;
        }

        [JsonProperty("id")]
        public int Id { get; }

        [JsonProperty("text")]
        public string Text { get; private set; }

        [JsonProperty("owner")]
        public Member Poster { get; private set; }

        [JsonProperty("date"), JsonConverter(typeof(MicrosecondEpochConverter))]
        public DateTime Date { get; private set; }

        [JsonProperty("pictureId")]
        public int? PictureId { get; private set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The as-cast accepts derived types too, so any Comment-derived object with the same
            // Id compares equal, and GetHashCode returns Id to match.
            var comment = obj as Comment;
            return comment != null && this.Equals(comment);
        }

        protected bool Equals(Comment other)
        {
            return Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }
    }
}
