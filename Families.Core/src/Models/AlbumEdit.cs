using System;

namespace Families.Core.Models
{
    /// <summary>
    /// Dialog input for editing an album, seeded with its current name and date.
    /// </summary>
    public class AlbumEdit : DialogPayload
    {
        public AlbumEdit(string name, DateTime date)
        {
            Name = name;
            Date = date;
        }

        public string Name { get; set; }
        public DateTime Date { get; set; }
    }
}
