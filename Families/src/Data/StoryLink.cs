using SQLite;
using System;

namespace Families.Data
{
    [Serializable]
    [Table("tblWX")]
    public class StoryLink
    {
        [PrimaryKey]
        [AutoIncrement]
        public int IDWX { get; set; }

        /// <summary>
        /// Refers to StoryInfo.IDWS; one row links one story to one person.
        /// </summary>
        public int IDWS { get; set; }

        public int IndiID { get; set; }

        /// <summary>
        /// Position of this link among the story's links.
        /// </summary>
        public int OrderX { get; set; }

        /* We don't actually store these two, but we need them sometimes.
         */
        [Ignore]
        public string Given { get; set; }
        [Ignore]
        public string Surname { get; set; }
    }
}
