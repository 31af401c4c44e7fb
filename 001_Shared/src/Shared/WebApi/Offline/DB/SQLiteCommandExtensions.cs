/*
 * Runs a command's SQL through the native SQLite3 calls rather than the command's own mapping. The
 * connection is read from the command's private _conn field by reflection, and the text is
 * prepared and stepped. Each row becomes a dictionary from column name to a long, a double, null
 * or a string.
 */
using System.Collections.Generic;
using System.Reflection;
using SQLite;

namespace Shared.WebApi.Offline.DB
{
    /// <summary>
    /// Runs a command whose columns are not known beforehand: each row as column name to value.
    /// </summary>
    public static class SQLiteCommandExtensions
    {
        private static readonly FieldInfo connectionField = typeof(SQLiteCommand).GetField("_conn", BindingFlags.Instance | BindingFlags.NonPublic);

        public static List<Dictionary<string, object>> ExecuteQuery(this SQLiteCommand cmd)
        {
            var rows = new List<Dictionary<string, object>>();
            var connection = (SQLiteConnection)connectionField.GetValue(cmd);
            var statement = SQLite3.Prepare2(connection.Handle, cmd.CommandText);
            try
            {
                // The loop ends on the first step result that is not Row. Done and an error code
                // both end it, and the rows read so far are returned.
                while (SQLite3.Step(statement) == SQLite3.Result.Row)
                {
                    var row = new Dictionary<string, object>();
                    for (int i = 0; i < SQLite3.ColumnCount(statement); i++)
                    {
                        var name = SQLite3.ColumnName16(statement, i);
                        // The type is taken per cell, not per column, so one column can give a
                        // long in one row and a string in another. Text and blob cells both go
                        // through ColumnString.
                        switch (SQLite3.ColumnType(statement, i))
                        {
                            case SQLite3.ColType.Integer: row[name] = SQLite3.ColumnInt64(statement, i); break;
                            case SQLite3.ColType.Float: row[name] = SQLite3.ColumnDouble(statement, i); break;
                            case SQLite3.ColType.Null: row[name] = null; break;
                            default: row[name] = SQLite3.ColumnString(statement, i); break;
                        }
                    }
                    rows.Add(row);
                }
            }
            finally
            {
                SQLite3.Finalize(statement);
            }
            return rows;
        }
    }
}
