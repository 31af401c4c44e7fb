/*
 * Moves legacy settings into the current ones: Required is true while a legacy file loads, and
 * Update copies its activation, supplier and user, saves them, then deletes that file, so Required
 * turns false.
 */
using Shared.ServiceInterfaces;
using Shared.Setup;
using Xamarin.Forms;

namespace Shared.Mapping
{
    /// <summary>
    /// Moves settings kept by an earlier version of the app into the current settings file.
    /// </summary>
    public class SettingsUpdateMapper
    {
        public bool NewSettingsExist
        {
            get
            {
                IFileSystem fileSystem = DependencyService.Get<IFileSystem>();
                return fileSystem.FileExists(fileSystem.Path + "/settings.xml");
            }
        }

        public bool Required
        {
            get
            {
                return Legacy.Data.Settings.Current != null;
            }
        }

        public void Update()
        {
            // Call only when Required is true; otherwise legacy is null.
            Legacy.Data.Settings legacy = Legacy.Data.Settings.Current;

            Settings settings = Settings.Instance;
            settings.Activated = legacy.Activated;
            settings.Supplier = legacy.Supplier;
            // A legacy file without a user keeps the current user.
            settings.User = legacy.User ?? settings.User;
            settings.Save();

            new Legacy.Data.Settings.Serializer().Delete();
        }
    }
}
