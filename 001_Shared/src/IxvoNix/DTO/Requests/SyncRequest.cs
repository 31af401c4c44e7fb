using Shared.Setup.Config;

namespace IxvoNix.DTO.Requests
{
    /// <summary>
    /// One stored record sent by the background queue: Package is the record as sent, ParentKey
    /// the key of the header it belongs to (empty for a header or favorite).
    /// </summary>
    public class SyncRequest
    {
        public User User { get; set; }
        public string ParentKey { get; set; }
        public object Package { get; set; }
    }
}
