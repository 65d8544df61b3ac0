/*
 * SQLite row in table tblGP holding a named, described group, keyed by an auto-incremented IDGP.
 */
using SQLite;
using System;

namespace Families.Data
{
    [Serializable]
    [Table("tblGP")]
    public class Hashtag
    {
        [PrimaryKey]
        [AutoIncrement]
        public int IDGP { get; set; }

        public string GroupName { get; set; }

        public string GroupDesc { get; set; }
    }
}
