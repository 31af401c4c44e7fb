/*
 * Holds one display setting: a Type plus a raw JSON Parameters string, which SetParameters parses
 * on demand into a SetParameter. During parsing it shifts the display field numbers from the
 * server's 1-based numbering to the app's 0-based indices. Only the raw string is stored and
 * serialized, because the parsed view is excluded from both SQLite and JSON.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Shared.ServiceInterfaces;
using Shared.Serializers;

namespace Shared.WebApi.Objects
{
    public class ItemSetDisplay
    {
        public string Type { get; set; } = "";
        public string DocumentPath { get; set; } = "";
        public string OnShowTitle { get; set; } = "";
        public string OnShowMessage { get; set; } = "";

        [SQLite.Ignore]
        [Newtonsoft.Json.JsonIgnore]
        public SetParameter SetParameters
        {
            // The string is parsed again on every read, so changes made to a returned object are
            // lost. The result is null for an empty string or a deserialize error. If
            // DisplayFields is null, the loop throws, and the object is returned with
            // DisplayFields still null.
            get
            {
                if (!String.IsNullOrEmpty(this.Parameters))
                {
                    SetParameter setParameter = null;

                    try
                    {
                        // Deserialize the json string.
                        setParameter = Shared.Serializers.JSON.Deserialize<SetParameter>(Parameters);

                        // The server sends 1 based display fields and the app is 0 based.  Adjust for this.
                        for (int count = 0; count < setParameter.DisplayFields.Length; count++)
                        {
                            // For example, [1, 3] from the server becomes [0, 2]; a 0 would become
                            // -1.
                            setParameter.DisplayFields[count]--;
                        }
                    }
                    catch
                    {

                    }

                    return setParameter;
                }
                else
                {
                    return null;
                }
            }
        }

        public ItemSetDisplay()
        {
        }

        /// <summary>
        /// Only Type and Parameters are read from the row; the other strings keep their ""
        /// defaults.
        /// </summary>
        public ItemSetDisplay(Dictionary<string, object> row)
        {
            this.Type = Shared.Converters.Change.ToString(row, "type");

            // Get the parameter string and keep it for serializing.
            this.Parameters = Shared.Converters.Change.ToString(row, "parameters");
        }

        /// <summary>
        /// Holds the unparsed JSON that SetParameters reads each time.
        /// </summary>
        public string Parameters { get; set; }


        public class SetParameter
        {
            public string SearchType { get; set; } = "FILTER";

            public bool AllowScanning { get; set; }
            public bool AutoEnter { get; set; }
            public bool AutoIncrementQty { get; set; }


            public int[] DisplayFields = new int[0];

            public bool EnablePrinting { get; set; }
            public bool EnableCategories { get; set; }
            public bool EnableFiltering { get; set; }


            public List<string> Filters { get; set; } = new List<string>();
            public List<string> Sorts { get; set; } = new List<string>();
            public string DefaultFilter { get; set; } = "";
            public string DefaultSort { get; set; } = "";

            public string KeypadType { get; set; } = "";

            public string HeaderText { get; set; } = "";   // For a form type screen..
        }
    }
}
