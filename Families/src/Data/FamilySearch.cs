/*
 * Plain SQLite row class mapped to table tblFS. IDIR is the same person key that Person carries,
 * and FSID holds the FamilySearch identifier. The remaining integer and string columns hold
 * counts, task values, version text and match lists, and the class has no logic of its own.
 */
using System;
using SQLite;

namespace Families.Data
{
	[Serializable]
    [Table("tblFS")]
    public class FamilySearch
    {
        public int IDIR { get; set; }
        public string FSID { get; set; }
        public int FSSync { get; set; }
        public int FSOrdinance { get; set; }
		public string FSVersion { get; set; }
		public int HasDups { get; set; }
        public int TempleCount { get; set; }
        public int TempleDone { get; set; }
        public int TaskMatch { get; set; }
        public int TaskSearch { get; set; }
        public int TaskDups { get; set; }
		public int TaskSync { get; set; }
		public int TaskStand { get; set; }
		public int TaskTemple { get; set; }
        public string LastUpdate { get; set; }
        public string UpdateTaskVersion { get; set; }
        public string MatchExclude { get; set; }
        public string MatchNever { get; set; }
        public string MatchSkip { get; set; }
    }
}
