/*
 * Exercises order totals and item options: through the running app (totals panel and screen,
 * option editing and storage across a restart) and directly against Order, OrderTotalHelper, the
 * order's OptionTracker and OptionViewFactory. The UI tests reach the app through AppHost and the
 * service URL of a ServiceFixture that xUnit shares across this class. The other tests build
 * orders in memory after AppHost.Init on a fresh data folder.
 */
using System.Linq;
using Shared.Data.Repositories;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Containers;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Factories;
using Shared.Ordering.Filters;
using Shared.Ordering.Headers;
using Shared.Ordering.Helpers;
using Xunit;

namespace Tests
{
    public class TotalTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture service;

        public TotalTests(ServiceFixture service)
        {
            this.service = service;
        }

        /// <summary>
        /// Reads the item back from the repository, not from the screen, so a value only passes if
        /// it was stored. Single throws unless exactly one undeleted item has this number.
        /// </summary>
        private static Item stored(string number)
        {
            return new Repository<Item>().Get(x => x.Number == number && !x.Deleted).Single();
        }

        [Fact]
        public void TheTotalPanelAndTheTotalsScreenShowTheOrderAndEachGroup()
        {
            var screen = AppHost.Dashboard(service.Url, "Harbor");
            screen.Tap("CART");
            screen.Enter("tap to key item", "012345100101");
            Assert.True(screen.WaitFor("Cola 12 oz can"), screen.Text);
            screen.Enter("tap to key item", "012345200103");
            Assert.True(screen.WaitFor("Sea salt potato chips"), screen.Text);

            screen.Enter("QTY 10010", "3");
            screen.Enter("QTY 20010", "2");
            Assert.True(screen.WaitFor("2 (5 units)"), screen.Text);
            // Expected retail is 3 × 12.99 = 38.97 plus 2 × 3.79 = 7.58, giving 46.55 for the five
            // units.
            Assert.Contains("RETAIL\n$46.55", screen.Text);

            screen.Back();
            Assert.True(screen.Tap("TOTALS"), screen.Text);
            Assert.True(screen.WaitFor("Shared.Views.Totals.OrderTotalView"), screen.Text);
            // The totals screen lists the whole order first and then one block per group. The
            // group amounts add up to the order amount.
            Assert.Contains("ALL ITEMS\nITEMS\n2 (5 units)\nRETAIL\n$46.55\n" +
                "BEVERAGES\nITEMS\n1 (3 units)\nRETAIL\n$38.97\n" +
                "SNACKS\nITEMS\n1 (2 units)\nRETAIL\n$7.58\n", screen.Text);
        }

        [Fact]
        public void AnItemsOptionsAreEditedStoredAndARequiredOneLeftEmptyIsFlagged()
        {
            var folder = AppHost.NewDataFolder();
            var screen = AppHost.Activated(folder, service.Url);
            AppHost.Create(screen, "Harbor", "Regular order");
            screen.Enter("tap to key item", "012345300100");
            Assert.True(screen.WaitFor("Wood screws"), screen.Text);
            // Reads the order's OptionTracker through OnUi rather than directly from the test
            // thread.
            bool flagged() => screen.OnUi(() => HeaderContainer.All.OfType<Order>().Single().OptionTracker.Incomplete);
            // The new item's option starts out empty, so the order is flagged before anything is
            // edited.
            Assert.True(flagged());

            screen.Tap("OPTIONS");
            Assert.True(screen.WaitFor("OptionListView"), screen.Text);
            screen.Tap("Brass finish");
            Assert.True(screen.WaitFor("OptionTextView"), screen.Text);
            screen.Enter("entryValue", "Leave at dock 4");
            screen.Tap("DONE");

            Assert.True(screen.WaitFor("Shared.Views.Ordering.OrderView"), screen.Text);
            Assert.False(flagged());
            // Starts the app again on the same data folder, so the following check reads what was
            // stored rather than what is still in memory.
            screen = AppHost.Start(folder, service.Url);
            Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);
            // Holds two values: the finish picked from the list and the text typed into the text
            // editor.
            Assert.Equal(new[] { "Brass finish", "Leave at dock 4" }, stored("30010").Details.OptionList.Select(x => x.Value));
        }

        [Fact]
        public void CheckInCountsFollowTheFilterAndTheTokensFillWithThem()
        {
            AppHost.Init(AppHost.NewDataFolder());
            var order = new Order();
            // Each item gets the next ID and a detail that holds its check-in filter and shipped
            // count. Touched is false only for item 4.
            void add(string number, string filter, double shipped, double qty, bool touched) =>
                order.Add(new Item(order, number) { ID = order.All().Count + 1, Orderable = true, Qty = qty, Touched = touched,
                    Details = new ItemDetail { Number = number, CheckInFilter = filter, Shipped = shipped } });
            add("1", "A", 4, 4, true);
            add("2", "A", 4, 6, true);
            add("3", "B", 4, 1, true);
            add("4", "B", 4, 0, false);
            add("5", "A", 0, 2, true);
            var helper = new OrderTotalHelper(order, "general");
            const string tokens = "{righton}/{over}/{under}/{shipped}/{offlist} {completed} of {items}, {quantity}";

            helper.Calculate(new CheckInFilterItem { Abbrev = "*" });
            // With the "*" filter, all five items count. The quantity is 4 + 6 + 1 + 0 + 2 = 13.
            Assert.Equal("1/1/1/1/1 1 of 5, 13", helper.ApplyValuesToString(tokens, helper.Calculations["*"]));

            helper.Calculate(new CheckInFilterItem { Abbrev = "B" });
            // With filter "B", only items 3 and 4 count, so the quantity is 1 + 0 = 1. The result
            // is still read from the "*" entry.
            Assert.Equal("0/0/1/1/0 0 of 2, 1", helper.ApplyValuesToString(tokens, helper.Calculations["*"]));
        }

        [Fact]
        public void ApplyNamesTheGroupHidesTotalsWithoutRetailAndSkipsItemsNotYetFound()
        {
            AppHost.Init(AppHost.NewDataFolder());
            var order = new Order();
            order.Totals.Add(new Total { Section = "general", Label = "{group:BEV} units", Value = "{quantity}" });
            order.Totals.Add(new Total { Section = "general", Label = "Retail", Value = "{srp}", HideIfNoSRP = true });
            order.Totals.Add(new Total { Section = "general", Label = "Group lines", Value = "{items}" });
            order.Add(new Item(order, "1") { ID = 1, Orderable = true, Qty = 2, Details = new ItemDetail { TotalGroupId = "BEV", TotalGroupDescription = "Beverages", SRP1 = 1.5f } });
            order.Add(new Item(order, "2") { ID = 2, Orderable = true, Qty = 0, Details = new ItemDetail { SRP1 = 3 } });
            order.Add(new Item(order, "3") { ID = 3, Qty = 5 });

            var helper = new OrderTotalHelper(order, "general");
            helper.Calculate();
            helper.Apply();

            // The label "{group:BEV}" takes the description of the item whose TotalGroupId is BEV.
            // The hidden retail total gets an empty label and an empty value.
            Assert.Equal(new[] { "Beverages units", "", "Group lines" }, order.Totals.Select(x => x.DisplayLabel));
            // Both totals come to 2. Item 3 has no detail and is not Orderable, so its quantity of
            // 5 is not counted, while item 2 counts with quantity 0.
            Assert.Equal(new[] { "2", "", "2" }, order.Totals.Select(x => x.DisplayValue));
        }

        [Fact]
        public void ATrackedOptionFlagsOnlyWhileEmptyOnALiveItemAndPrintTagOrUnknownTypesGiveNoEditor()
        {
            AppHost.Init(AppHost.NewDataFolder());
            var order = new Order();
            var required = new Option { Key = "FINISH", Type = "list", Required = true };
            var alert = new Option { Key = "NOTE", Type = "text", Alert = true };
            var item = new Item(order, "1") { Details = new ItemDetail { OptionList = { required, alert } } };
            order.Add(item);

            // The empty required option makes the order Incomplete, and the empty alert option
            // raises Warnings.
            Assert.True(order.OptionTracker.Incomplete);
            Assert.True(order.OptionTracker.Warnings);
            required.Value = "Zinc plated";
            Assert.False(order.OptionTracker.Incomplete);
            // Filling in the required option clears Incomplete, but the alert option is still
            // empty, so Warnings stays.
            Assert.True(order.OptionTracker.Warnings);
            item.Deleted = true;
            // Once the item is deleted, its empty options no longer raise Warnings.
            Assert.False(order.OptionTracker.Warnings);

            foreach (var type in new[] { "printtag", "PhotoCap", "colour" })
                Assert.Null(new OptionViewFactory().Create(item, new Option { Type = type }, false));
        }
    }
}
