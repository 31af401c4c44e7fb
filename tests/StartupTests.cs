/*
 * Starts the app on data folders prepared beforehand, with no service, and checks the work done at
 * start: records awaiting sync are queued and deleted ones are purged, settings from an earlier
 * version are moved into the settings file, and a failing start-up step brings up the safe page
 * naming it. Each test makes its own folder and stores its data before AppHost.Start.
 */
using System.IO;
using System.Linq;
using Shared.Background.Tasks;
using Shared.Data.Repositories;
using Shared.Ordering.Elements;
using Shared.Ordering.Favorites;
using Shared.Ordering.Headers;
using Shared.Setup;
using Shared.Setup.Config.Properties;
using Xunit;

namespace Tests
{
    public class StartupTests
    {
        [Fact]
        public void ActivatedDeviceRequeuesUnsyncedRecordsPurgesDeletedOnesAndOpensHome()
        {
            var folder = AppHost.NewDataFolder();
            AppHost.Init(folder);
            AppHost.Activate("headers");

            var open = AppHost.NewOrder("C1", "Corner Store");
            var openItem = new Item(open, "1001");
            openItem.Save(true);
            // A deleted item on the open order; after start only item 1001 is left.
            var deletedItem = new Item(open, "1002") { Deleted = true };
            deletedItem.Save(false);

            var gone = AppHost.NewOrder("C2", "Main Street Market");
            new Item(gone, "2001").Save(false);
            gone.Deleted = true;
            // This order is deleted with nothing left to sync; ForceSave stores it, and after
            // start it is gone along with its item 2001.
            gone.RequiresSync = false;
            gone.ForceSave();

            var ar = new AR { Deleted = true };
            ar.ForceSave();
            // The payment's parent is the deleted AR, and after start both are gone.
            new Repository<Payment>().Save(new Payment { ParentID = ar.ID }, true);
            new Repository<Favorite>().Save(new Favorite { RequiresSync = true }, true);

            var screen = AppHost.Start(folder);

            Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);
            Assert.Equal(new[] { open.ID }, new Repository<Order>().Get().Select(x => x.ID));
            Assert.Equal(new[] { "1001" }, new Repository<Item>().Get().Select(x => x.Number));
            Assert.Empty(new Repository<AR>().Get());
            Assert.Empty(new Repository<Payment>().Get());
            // The records stored as needing sync leave the background queue non-empty.
            Assert.True(BackgroundTaskHandler.TasksInQueue);
        }

        [Fact]
        public void SettingsOfAnEarlierVersionAreMovedIntoTheSettingsFile()
        {
            var folder = AppHost.NewDataFolder();
            AppHost.Init(folder);
            // Writes settings in the earlier format; after start, legacysettings.xml is gone and
            // the device id is in the new settings file.
            new Shared.Legacy.Data.Settings.Serializer().Save(new Shared.Legacy.Data.Settings
            {
                Activated = true,
                User = new Shared.Setup.Config.User { SupplierCode = "ELTETIA17", DeviceId = "old-device" }
            });

            var screen = AppHost.Start(folder);

            Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);
            Assert.False(File.Exists(Path.Combine(folder, "legacysettings.xml")));
            Assert.Equal("old-device", new Settings.Serializer().Load().User.DeviceId);
        }

        [Fact]
        public void FailingStartupStepShowsTheSafePageNamingIt()
        {
            var folder = AppHost.NewDataFolder();
            AppHost.Init(folder);
            AppHost.Activate("headers");
            // Text in place of the database file makes creating the repositories fail, and the
            // safe page names that step.
            File.WriteAllText(Path.Combine(folder, "elranex4.db"), "this is not a database");

            var screen = AppHost.Start(folder);

            Assert.True(screen.WaitFor("PageSafeView"), screen.Text);
            Assert.Contains("Failed while creating repositories", screen.Text);
        }
    }
}
