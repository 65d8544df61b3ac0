/*
 * SQLite row in table tblWS holding a titled, dated story, whose location text is fetched on
 * demand.
 */
using SQLite;
using System;
using System.Xml.Serialization;

namespace Families.Data
{
    [Serializable]
    [Table("tblWS")]
    public class StoryInfo
    {
        [PrimaryKey]
        [AutoIncrement]
        public int IDWS { get; set; }

        public string StoryTitle { get; set; }

        public string StoryD { get; set; }

        public int StorySD { get; set; }

        public int IDLRStory { get; set; }

        /// <summary>
        /// Queried from the database on each read and never stored in the table or serialized to
        /// XML.
        /// </summary>
        [Ignore]
        [XmlIgnore]
        public string Location { get { return AppContext.DB.GetLocation(IDLRStory); } }

        public string Story { get; set; }

        public byte Private { get; set; }
    }
}
