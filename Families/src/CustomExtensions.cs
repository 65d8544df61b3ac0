using System.Linq;
using SQLite;

namespace CustomExtensions
{
    /// <summary>
    /// Row helpers for the family file's tables.
    /// </summary>
    public static class CustomExtensions
    {
        /// <summary>
        /// Inserts a row holding the table's default values and returns it, with the key the file
        /// gave it.
        /// </summary>
        public static T InsertDefault<T>(this SQLiteConnection db) where T : new()
        {
            string table = db.GetMapping<T>().TableName;
            db.Execute("INSERT INTO " + table + " DEFAULT VALUES");
            long rowid = db.ExecuteScalar<long>("SELECT last_insert_rowid()");
            return db.Query<T>("SELECT * FROM " + table + " WHERE rowid = ?", rowid).First();
        }

        /// <summary>
        /// Deletes every row of the table whose column holds the id.
        /// </summary>
        public static int Delete(this SQLiteConnection db, string table, string column, int id)
        {
            return db.Execute("DELETE FROM " + table + " WHERE " + column + " = ?", id);
        }
    }
}

namespace Families.CustomExtensions
{
    /// <summary>
    /// The same helpers under the app's namespace.
    /// </summary>
    public static class CustomExtensions
    {
        public static T InsertDefault<T>(this SQLiteConnection db) where T : new()
        {
            return global::CustomExtensions.CustomExtensions.InsertDefault<T>(db);
        }

        public static int Delete(this SQLiteConnection db, string table, string column, int id)
        {
            return global::CustomExtensions.CustomExtensions.Delete(db, table, column, id);
        }
    }
}
