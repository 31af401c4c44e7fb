using Newtonsoft.Json;
using Shared.Ordering.Headers;
using Shared.Transmission.Objects;

namespace Shared.Ordering.Elements
{
    /// <summary>
    /// A payment on an AR record, stored with the record's ID as ParentID.
    /// </summary>
    public class Payment : SendableEntity
    {
        public long ParentID { get; set; }

        [SQLite.Ignore]
        [JsonIgnore]
        public AR AR { get; set; }
    }
}
