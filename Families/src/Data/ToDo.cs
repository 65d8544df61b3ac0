using SQLite;
using System;

#if __IOS__
using Families.iOS;
#endif
#if __ANDROID__
using Families.Droid;
#endif

namespace Families.Data
{
    [Serializable]
    [Table("tblTD")]
    public class ToDo
    {
        public enum Types { Research, Correspondence, Other };
        public enum Priorities { Low, Medium, High };
        public enum Statuses { Closed, Open };

        [PrimaryKey]
        [AutoIncrement]
        public int IDTD { get; set; }

        public byte ToDoType { get; set; }

        public int IDIR { get; set; }        

        public int IDTC { get; set; }

        [Ignore]
        public ToDoCategory Category { get { return AppContext.DB.GetToDoCategory(IDTC); } }

        public int IDTL { get; set; }

        [Ignore]
        public ToDoLocality Locality { get { return AppContext.DB.GetToDoLocality(IDTL); } }

        public string ToDoName { get; set; }

        public string OpenedD { get; set; }

        public int OpenedSD { get; set; }

        public string ReminderD { get; set; }

        public int ReminderSD { get; set; }

        public string ClosedD { get; set; }

        public int IDAR { get; set; }

        public byte Status { get; set; }

        public byte Priority { get; set; }

        public string Desc { get; set; }

        public string Results { get; set; }

        public string FilingRef { get; set; }

        public byte Tag1 { get; set; }
    }

    [Serializable]
    [Table("tblTC")]
    public class ToDoCategory
    {
        [PrimaryKey, AutoIncrement]
        public int IDTC { get; set; }

        public string Category { get; set; }
    }

    [Serializable]
    [Table("tblTL")]
    public class ToDoLocality
    {
        [PrimaryKey, AutoIncrement]
        public int IDTL { get; set; }

        public string Locality { get; set; }
    }
}
