using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Shared.Setup;
using Shared.Setup.Config;
using Shared.WebApi.Offline.Assets;

namespace Shared.WebApi.Offline.DB
{
    /// <summary>
    /// Answers a service call on the device while offline: runs the procedure that the downloaded
    /// set of that call names (the set's Type is the call's route, e.g. "Item/Search"), with the
    /// request's values as parameters.
    /// </summary>
    public static class OfflineCall
    {
        /// <summary>
        /// The procedure's results; null when no downloaded set names a procedure for the call or
        /// the procedure stopped on an error.
        /// </summary>
        public static List<SQLiteResult> Run(string call, User user, params ClientOfflineProperty[] values)
        {
            OfflineAsset asset = Settings.Instance.Offline.Sets.FirstOrDefault(x => x.Type == call)?.Assets.FirstOrDefault();
            if (asset == null)
                return null;

            SQLiteProcedure procedure = new SQLiteProcedure(Path.GetFileName(new Uri(asset.Url).AbsolutePath));
            List<SQLiteResult> results = procedure.Execute(user, values.ToList());
            return procedure.LastError == "" ? results : null;
        }

        public static IEnumerable<Dictionary<string, object>> Rows(this List<SQLiteResult> results, string table)
        {
            return results.Where(x => x.TableName == table).SelectMany(x => x.Rows);
        }

        /// <summary>
        /// The rows read from table as T, columns matched to members by name; a column holding JSON
        /// fills a list or an object (a text member keeps the text).
        /// </summary>
        public static List<T> Rows<T>(this List<SQLiteResult> results, string table)
        {
            var members = ((JsonObjectContract)JsonSerializer.CreateDefault().ContractResolver.ResolveContract(typeof(T))).Properties;
            return results.Rows(table).Select(row => new JObject(row.Select(x =>
                new JProperty(x.Key, json(x.Value, members.GetClosestMatchProperty(x.Key)?.PropertyType)))).ToObject<T>()).ToList();
        }

        private static JToken json(object value, Type member)
        {
            string text = value as string;
            if (text != null && member != typeof(string) && (text.StartsWith("[") || text.StartsWith("{")))
                return JToken.Parse(text);
            return new JValue(value);
        }
    }
}
