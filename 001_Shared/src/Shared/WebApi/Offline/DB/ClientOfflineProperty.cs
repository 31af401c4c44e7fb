/*
 * Holds a parameter name and text value that can be stored in a SQLite table, plus a flag set only
 * through the three-argument constructor.
 */
using SQLite;

namespace Shared.WebApi.Offline.DB
    {
    public class ClientOfflineProperty
        {
        public ClientOfflineProperty()
            {
            }
        public ClientOfflineProperty(string parameter, string value)
            {
            this.Parameter = parameter;
            this.Value = value;
            }
        /// <summary>
        /// The other constructors leave AddedByCommand at its default of false.
        /// </summary>
        public ClientOfflineProperty(string parameter, string value,bool addedByCommand)
            {
            this.Parameter = parameter;
            this.Value = value;
            this.AddedByCommand = addedByCommand;
            }
        public bool AddedByCommand { get; set; } 
        public string Parameter { get; set; }
        public string Value { get; set; }
        }
    }
