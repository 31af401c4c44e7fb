/*
 * Collects rows under a table name, each row a dictionary from column name to value. Add appends
 * the given dictionary itself, in call order, with no checks.
 */
using System.Collections.Generic;

namespace Shared.WebApi.Offline.DB
    {
    public class SQLiteResult
        {
        public string TableName = "";
        public List<Dictionary<string,object>> Rows = new List<Dictionary<string, object>>();
        public void Add(Dictionary<string, object> row)
            {
            Rows.Add(row);
            }
        }
    }
