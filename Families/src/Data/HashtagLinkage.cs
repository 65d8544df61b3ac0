/*
 * SQLite row in table tblGX linking one group's IDGP to one individual's IndiID.
 */
using SQLite;
using System;

namespace Families.Data
{
    [Serializable]
    [Table("tblGX")]
    public class HashtagLinkage
    {
        [PrimaryKey]
        [AutoIncrement]
        public int IDGX { get; set; }

        public int IDGP { get; set; }

        public int IndiID { get; set; }
    }
}
