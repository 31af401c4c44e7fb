using System.IO;
using Server;
using Shared.Setup;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The service's sample data with the user rep1 disabled by the supplier.
    /// </summary>
    public class DisabledServiceFixture : ServiceFixture
    {
        public DisabledServiceFixture() : base(disabledData())
        {
        }

        private static string disabledData()
        {
            var source = Path.Combine(Path.GetDirectoryName(typeof(ServerApp).Assembly.Location), "data");
            var folder = AppHost.NewDataFolder();
            Directory.CreateDirectory(folder);
            foreach (var file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));

            var suppliers = Path.Combine(folder, "suppliers.json");
            File.WriteAllText(suppliers, File.ReadAllText(suppliers).Replace("\"UserId\": \"rep1\", \"UserType\": \"rep\", \"Application\": \"Standard\", \"Disabled\": false", "\"UserId\": \"rep1\", \"UserType\": \"rep\", \"Application\": \"Standard\", \"Disabled\": true"));
            return folder;
        }
    }

    public class DisabledDeviceTests : IClassFixture<DisabledServiceFixture>
    {
        private readonly DisabledServiceFixture service;

        public DisabledDeviceTests(DisabledServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void DeviceTheSupplierDisabledIsStoredAsDisabledAndShownTheDisabledPage()
        {
            AppHost.Activated(AppHost.NewDataFolder(), service.Url, home: "Shared.Views.Status.StatusDisabledView");
            Assert.True(Settings.Instance.IsDisabled);
        }
    }
}
