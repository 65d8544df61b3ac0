/*
 * SQLite row in table tblNR storing one surname under an auto-incremented IDNR.
 */
using SQLite;
using System;
namespace Families.Data

{
    [Serializable]
    [Table("tblNR")]
    public class SurnameRecord
    {
        [PrimaryKey]
        [AutoIncrement]
        public int IDNR { get; set; }

        public string Surname { get; set; }
    }
}
