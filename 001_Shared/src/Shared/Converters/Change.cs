using System;
using System.Collections.Generic;
using System.Globalization;

namespace Shared.Converters
{
    /// <summary>
    /// Typed reads of query row columns and strings. A missing key, null or unparsable value gives
    /// the type's empty value.
    /// </summary>
    public static class Change
    {
        public static string ToString(this Dictionary<string, object> row, string key)
        {
            if (row == null || !row.TryGetValue(key, out object value) || value == null)
                return "";

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static int ToInt32(this Dictionary<string, object> row, string key)
        {
            return (int)row.ToDouble(key);
        }

        public static double ToDouble(this Dictionary<string, object> row, string key)
        {
            double.TryParse(row.ToString(key), NumberStyles.Any, CultureInfo.InvariantCulture, out double value);
            return value;
        }

        public static float ToFloat(this Dictionary<string, object> row, string key)
        {
            return ToFloat(row.ToString(key));
        }

        public static float ToFloat(string value)
        {
            float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out float result);
            return result;
        }

        /// <summary>
        /// "true", "yes", "y", "on" and "1" are true, in any letter case; anything else is false.
        /// </summary>
        public static bool ToBool(this string value)
        {
            switch ((value ?? "").Trim().ToLower())
            {
                case "true":
                case "yes":
                case "y":
                case "on":
                case "1":
                    return true;
                default:
                    return false;
            }
        }
    }
}
