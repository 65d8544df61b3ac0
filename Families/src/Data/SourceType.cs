/*
 * SQLite row in table tblST holding one source type name under an auto-incremented IDST.
 */
using SQLite;
using System;

namespace Families.Data
{
    [Serializable]
    [Table("tblST")]
    public class SourceType
    {
        [PrimaryKey]
        [AutoIncrement]
        public int IDST { get; set; }

        public string SrcType { get; set; }
    }
}
