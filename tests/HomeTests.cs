/*
 * Stores two orders in an activated data folder before the start, then checks that the headers
 * home lists each one with its customer name, its number in parentheses and its readable id.
 * Activation is written straight into the settings, so no service is used.
 */
using Xunit;

namespace Tests
{
    public class HomeTests
    {
        [Fact]
        public void HomeScreenListsTheStoredOrdersByCustomerAndReadableId()
        {
            var folder = AppHost.NewDataFolder();
            AppHost.Init(folder);
            AppHost.Activate("headers");
            var first = AppHost.NewOrder("C1", "Corner Store");
            var second = AppHost.NewOrder("C2", "Main Street Market");

            var screen = AppHost.Start(folder);

            Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);
            Assert.Contains("Corner Store (C1)", screen.Text);
            Assert.Contains(first.HumanRedableId, screen.Text);
            Assert.Contains("Main Street Market (C2)", screen.Text);
            Assert.Contains(second.HumanRedableId, screen.Text);
        }
    }
}
