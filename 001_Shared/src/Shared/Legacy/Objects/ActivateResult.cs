using System.Collections.Generic;
using Shared.Setup.Config.Properties;

namespace Shared.Legacy.Objects
{
    /// <summary>
    /// What the service gives the activated user: the install id, the application and the
    /// user's properties.
    /// </summary>
    public class ActivateResult
    {
        public string InstallId { get; set; }
        public string Application { get; set; }
        public List<Property> Properties { get; set; } = new List<Property>();
    }
}
