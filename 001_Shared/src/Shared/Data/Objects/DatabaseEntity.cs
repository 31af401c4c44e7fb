/*
 * Base class for rows stored through Repository: an auto-increment primary key hidden from JSON,
 * an override id, a Deleted flag, and creation and modification times set to local time on
 * construction.
 */
using System;
using Newtonsoft.Json;
using SQLite;

using Shared.Data.Interfaces;

namespace Shared.Data.Objects
{
    public class DatabaseEntity
    {
        protected IDatabaseWriter databaseWriter;

        public DatabaseEntity()
        {
            Created = DateTime.Now;
            Modified = DateTime.Now;
        }

        [PrimaryKey, AutoIncrement]
        [JsonIgnore]
        public long ID { get; set; }
        public long OverrideID { get; set; }
        public bool Deleted { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
    }
}
