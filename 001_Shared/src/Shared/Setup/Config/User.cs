using System.Collections.Generic;
using Shared.Setup.Config.Properties;

namespace Shared.Setup.Config
{
    /// <summary>
    /// The activated user and device, sent with every request.
    /// </summary>
    public class User
    {
        public string SupplierCode { get; set; }
        public string DeviceId { get; set; }
        public string InstallId { get; set; }
        public string Version { get; set; }
        public string Application { get; set; }
        public List<Property> Properties { get; set; } = new List<Property>();
    }
}
