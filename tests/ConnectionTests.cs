/*
 * Checks how ConnectionV2.Assess decides whether there is a connection, and that the slideout's
 * offline switch updates both the settings and the header. Offline mode counts as a connection
 * only when the caller allows it; otherwise the configured service has to answer.
 */
using System.Linq;
using Host;
using Shared.Connectivity;
using Shared.Setup;
using Xunit;

namespace Tests
{
    public class ConnectionTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture service;

        public ConnectionTests(ServiceFixture service)
        {
            this.service = service;
        }

        private static bool assess(bool allowOffline)
        {
            // The other two flags are passed as false, and the task is waited on synchronously so
            // the tests stay synchronous.
            return ConnectionV2.Assess(allowOffline, false, false).GetAwaiter().GetResult().HasConnection;
        }

        [Fact]
        public void OfflineModeCountsOnlyWhereAllowedAndOtherwiseTheServiceMustAnswer()
        {
            AppHost.Init(AppHost.NewDataFolder());
            ConnectionV2.Initialize(Settings.Instance);

            // Nothing answers at the default loopback port 9, so with offline not allowed there is
            // no connection.
            Assert.False(assess(false));
            Settings.Instance.IsOffline = true;
            Assert.True(assess(true));
            Assert.False(assess(false));

            // Reinitialising with the fixture's URL gives a service that answers, so a connection
            // is reported even with offline disallowed.
            AppHost.Init(AppHost.NewDataFolder(), service.Url);
            Assert.True(assess(false));
        }

        [Fact]
        public void SlideoutSwitchesOfflineModeAndTheHeaderFollows()
        {
            var folder = AppHost.NewDataFolder();
            AppHost.Init(folder);
            // The OfflineMode property is set to Allowed before the start, so the menu offers GO
            // OFFLINE.
            AppHost.Activate("headers", ("OfflineMode", "Allowed"));
            var screen = AppHost.Start(folder);
            Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);

            screen.Tap("MENU");
            screen.Tap("GO OFFLINE");

            Assert.True(Settings.Instance.IsOffline);
            Assert.True(screen.WaitFor("[OFFLINE]"), screen.Text);
        }
    }
}
