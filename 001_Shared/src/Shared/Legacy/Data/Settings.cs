using Shared.FileSystem;
using Shared.Legacy.Objects;
using Shared.ServiceInterfaces;
using Shared.Setup.Config;
using Xamarin.Forms;

namespace Shared.Legacy.Data
{
    /// <summary>
    /// Settings as earlier versions of the app kept them, in legacysettings.xml. Current is null
    /// when no such file exists.
    /// </summary>
    public class Settings
    {
        public class Serializer : FileSerializer<Settings>
        {
            protected override string Path
            {
                get
                {
                    return DependencyService.Get<IFileSystem>().Path + "/legacysettings.xml";
                }
            }
        }

        public static Settings Current
        {
            get
            {
                return new Serializer().Load();
            }
        }

        public bool Activated { get; set; }
        public Supplier Supplier { get; set; }
        public User User { get; set; }
    }
}
