/*
 * Exercises device activation end to end against the sample service run by ServiceFixture. A valid
 * code and user store the activated settings and survive a restart. A prompt from the service is
 * answered before the home page appears. An unknown code keeps the activation page with the
 * service's message, and an empty code or an unreachable service is refused without activating.
 * Each test starts from a new data folder because AppHost.Init clears the app's static settings,
 * database, queue and headers.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using Shared.Setup;
using Xunit;

namespace Tests
{
    public class ActivationTests : IClassFixture<ServiceFixture>
    {
        /// <summary>
        /// The fixture is shared by every test of this class, and only its Url is read, so all
        /// tests point the app at the same running service.
        /// </summary>
        private readonly ServiceFixture service;

        public ActivationTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void GoodCodeAndUserActivateAndOpenHomeAgainOnRestart()
        {
            var folder = AppHost.NewDataFolder();
            var screen = AppHost.Activated(folder, service.Url);
            Assert.True(Settings.Instance.Activated);
            Assert.Equal("ELTETIA17", Settings.Instance.User.SupplierCode);
            Assert.Equal("rep1", Settings.Instance.User.Properties.Single(x => x.Key == "UserId").Value);

            // Start over the same folder clears the static state first, so reaching HeaderView
            // shows the activation was read back from the folder rather than kept in memory.
            screen = AppHost.Start(folder, service.Url);
            Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);
        }

        [Fact]
        public void PromptIsAnsweredBeforeActivationCompletes()
        {
            // For rep2 the service answers with a question, so the question text is passed as the
            // page Activated waits for instead of the headers home.
            var screen = AppHost.Activated(AppHost.NewDataFolder(), service.Url, "rep2", "Which route do you drive?");
            screen.Enter("answer", "North 7");
            screen.Tap("OK");

            Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);
            // The answer is stored as a user property under its own key, Route, not under the
            // question text.
            Assert.Equal("North 7", Settings.Instance.User.Properties.Single(x => x.Key == "Route").Value);
        }

        [Fact]
        public void WrongCodeStaysWithTheServicesMessage()
        {
            var screen = AppHost.Start(AppHost.NewDataFolder(), service.Url);
            Assert.True(screen.WaitFor("ActivateSupplierView"), screen.Text);

            screen.Enter("entrySupplierCode", "NOPE");
            screen.Enter("entryUserId", "rep1");
            screen.Tap("ACTIVATE");

            // The page type is checked after the message appears, so the error must show without
            // leaving the activation page.
            Assert.True(screen.WaitFor("Unknown supplier code"), screen.Text);
            Assert.Contains("ActivateSupplierView", screen.Text);
            Assert.False(Settings.Instance.Activated);
        }

        [Fact]
        public void EmptyCodeIsRefusedBeforeAnythingIsSentAndNoServiceShowsTheConnectionMessage()
        {
            // A fresh device shows the startup page, then activation with the brand's supplier code.
            var pages = new List<string>();
            // Init without a service URL keeps the default loopback port 9 address, so the later
            // activation attempt has no service to reach.
            AppHost.Init(AppHost.NewDataFolder());
            // HostPlatform.Start is called directly, not through AppHost.Start, so that pages.Add
            // records every page shown, including the splash page before activation.
            var screen = HostPlatform.Start(pages.Add);
            Assert.True(screen.WaitFor("ActivateSupplierView"), screen.Text);
            Assert.StartsWith("== Shared.Views.Startup.StartupSplashView", pages.First());
            Assert.Contains("<entrySupplierCode: ELTETIA17>", screen.Text);
            Assert.False(Shared.Background.Tasks.BackgroundTaskHandler.TasksInQueue);

            screen.Enter("entrySupplierCode", "");
            screen.Tap("ACTIVATE");
            // The empty-code message is asserted at once without WaitFor and without the
            // connection message, so the check happens before any request.
            Assert.Contains("Please enter your supplier code.", screen.Text);
            Assert.DoesNotContain("check your connection", screen.Text);

            screen.Enter("entrySupplierCode", "ELTETIA17");
            screen.Tap("ACTIVATE");
            Assert.True(screen.WaitFor("check your connection"), screen.Text);
            Assert.False(Settings.Instance.Activated);
        }
    }
}
