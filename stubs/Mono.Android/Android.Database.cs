// Stand-in for Android.Database of Mono.Android: a cursor over rows held in memory.
using System.Collections.Generic;

namespace Android.Database
{
    public partial interface ICursor
    {
        void Close();
        string GetString(int columnIndex);
        bool MoveToFirst();
    }

    public partial class MatrixCursor : Java.Lang.Object, ICursor
    {
        private readonly List<object[]> rows = new List<object[]>();
        private int position = -1;

        public MatrixCursor(string[] columnNames) { ColumnNames = columnNames; }

        public string[] ColumnNames { get; }

        public void AddRow(object[] columnValues) { rows.Add(columnValues); }

        public void Close() { rows.Clear(); }

        public string GetString(int columnIndex) { return rows[position][columnIndex]?.ToString(); }

        public bool MoveToFirst()
        {
            position = 0;
            return rows.Count > 0;
        }
    }
}
