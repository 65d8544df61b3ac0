using System;

namespace Families.Core.Models
{
    /// <summary>
    /// Dialog input for a new album; the date defaults to the local clock when the payload is
    /// built.
    /// </summary>
    public class AlbumCreate : DialogPayload
    {
        public AlbumCreate()
        {
            Date = DateTime.Now;
        }

        public string Name { get; set; }
        public DateTime Date { get; set; }
    }
}
