using System.Collections.Generic;
using Shared.Setup.Config.Properties;

namespace Shared.Setup.Config
{
    /// <summary>
    /// The configuration the service gives at activation: the values SettingsReader reads and the
    /// asset files to download.
    /// </summary>
    public class UserConfiguration
    {
        public List<Property> Properties { get; set; } = new List<Property>();
        public List<Asset> Assets { get; set; } = new List<Asset>();
    }
}
