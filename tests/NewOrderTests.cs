/*
 * Checks order creation from the headers home. Picking a customer and then a type stores an order
 * and opens it. A type limited to one unsent order reopens that order instead of adding another.
 * The customer list's search, filter and sort cycle are also checked. Stored orders are read back
 * from the repository to confirm what was saved.
 */
using System.Linq;
using Host;
using Shared.Data.Repositories;
using Shared.Ordering.Headers;
using Shared.ViewModels.Creation;
using Xunit;

namespace Tests
{
    public class NewOrderTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture service;

        public NewOrderTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void NewPicksACustomerAndTypeThenStoresAndOpensTheOrder()
        {
            var screen = AppHost.Activated(AppHost.NewDataFolder(), service.Url);
            AppHost.Create(screen, "Maple Grove", "Regular order");

            Assert.True(screen.WaitFor("Shared.Views.Ordering.OrderView"), screen.Text);
            var order = new Repository<Order>().Get().Single();
            // The tapped customer resolves to number C1002, and Regular order resolves to type
            // value REG.
            Assert.Equal("C1002", order.Customers.Single().Number);
            Assert.Equal("REG", order.Types.Single().Value);
        }

        [Fact]
        public void AnOnlyOneTypeReopensTheUnsentOrderWhileOtherTypesAddOrders()
        {
            var screen = AppHost.Activated(AppHost.NewDataFolder(), service.Url);
            // Two different types plus a repeat of Regular order give three stored orders; Back
            // returns home after each one.
            foreach (var type in new[] { "Rush delivery", "Regular order", "Regular order" })
            {
                AppHost.Create(screen, "Harbor", type);
                Assert.True(screen.WaitFor("Shared.Views.Ordering.OrderView"), screen.Text);
                screen.Back();
            }

            AppHost.Create(screen, "Harbor", "Rush delivery");
            // A second Rush delivery brings up the single-type notice; Okay opens the existing
            // order, and the count stays at 3.
            Assert.True(screen.WaitFor("Single Type Allowed"), screen.Text);
            screen.Tap("Okay");
            Assert.True(screen.WaitFor("Shared.Views.Ordering.OrderView"), screen.Text);
            Assert.Equal(3, new Repository<Order>().Get().Count());
        }

        [Fact]
        public void CustomerListSearchesFiltersUpToTheMaximumAndCyclesTheSort()
        {
            var screen = AppHost.Activated(AppHost.NewDataFolder(), service.Url);
            screen.Tap("NEW");
            Assert.True(screen.WaitFor("CustomerBrowseView"), screen.Text);
            // Reads the customer numbers from the view model on the UI thread instead of parsing
            // the screen text.
            string[] numbers() => screen.OnUi(() => ((CustomerBrowseViewModel)screen.CurrentPage.BindingContext).Customers.Select(x => x.Number).ToArray());

            screen.Enter("search customers", "gro");
            // "gro" leaves only C1002, and text that matches nothing empties the list; the empty
            // entry then restores it before filtering.
            Assert.Equal(new[] { "C1002" }, numbers());
            screen.Enter("search customers", "nothing like it");
            Assert.Empty(numbers());
            screen.Enter("search customers", "");

            foreach (var tap in new[] { "FILTER/SORT", "Kind of store", "Market", "Hardware", "Grocery", "Kind of store", "C100", "NUMBER", "APPLY" })
                Assert.True(screen.Tap(tap), tap + "\n" + screen.Text);
            // The summary lists the three chosen kinds in tap order along with the ascending
            // number sort.
            Assert.Contains("FILTER: Market, Hardware, Grocery  SORT: NUMBER ASC", screen.Text);
            Assert.Equal(new[] { "C1001", "C1002", "C1003" }, numbers());

            foreach (var tap in new[] { "FILTER/SORT", "CLEAR", "NUMBER", "NUMBER", "APPLY" })
                screen.Tap(tap);
            // After CLEAR, two taps on NUMBER sort descending, so C1004 comes first.
            Assert.Equal(new[] { "C1004", "C1003", "C1002", "C1001" }, numbers());

            foreach (var tap in new[] { "FILTER/SORT", "NUMBER", "APPLY" })
                screen.Tap(tap);
            // One more tap after descending ends the cycle: no sort is applied, and the SORT:
            // label disappears.
            Assert.Equal(new[] { "C1001", "C1002", "C1003", "C1004" }, numbers());
            Assert.DoesNotContain("SORT:", screen.Text);
        }
    }
}
