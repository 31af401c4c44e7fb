/*
 * Drives the ways a new order finds items against the sample service. The browse catalog is
 * checked with its grouping, filter, sort and barcode scan. The category tree is checked with
 * drilling, favorites removal, PDF links and adding whole categories. The tests also cover the
 * all-items search, the browse search and CategoryViewModel's text matching on its own. Most tests
 * create a real order through AppHost and then read back the stored Item rows to see what each tap
 * added; fromTile and stored are the shared helpers for that.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using Shared.Data.Repositories;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Elements;
using Shared.Ordering.Headers;
using Shared.ViewModels.Categories;
using Shared.ViewModels.Items;
using Xunit;

namespace Tests
{
    public class BrowseTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture service;

        public BrowseTests(ServiceFixture service)
        {
            this.service = service;
        }

        // A new dashboard-home user's order of type for Harbor Street Market, with tile tapped.
        private Screen fromTile(string tile, string type = "Regular order")
        {
            // Dashboard activates as rep3, whose home is the order dashboard, creates an order for
            // the customer whose name starts with the tapped prefix, and the tile is then tapped
            // on that order's dashboard.
            var screen = AppHost.Dashboard(service.Url, "Harbor", type);
            screen.Tap(tile);
            return screen;
        }

        private static List<Item> stored()
        {
            // Deleted rows are left out, so only live items count toward what a tap added.
            return new Repository<Item>().Get(x => !x.Deleted).ToList();
        }

        [Fact]
        public void ABrowseOrderShowsTheServicesItemsGroupedFilteredAndSortedAndKeepsAnEnteredQuantity()
        {
            var screen = AppHost.Activated(AppHost.NewDataFolder(), service.Url);
            AppHost.Create(screen, "Harbor", "Browse the catalog");

            Assert.True(screen.WaitFor("Shared.Views.Items.ItemBrowseView"), screen.Text);
            // Positions in the screen text check the layout: the group key comes before its first
            // item, and the hardware group header comes after the snack items. The newlines around
            // HW make it match only a header line.
            Assert.True(screen.Text.IndexOf("BEV-SODA") < screen.Text.IndexOf("Cola 12 oz") && screen.Text.IndexOf("\nHW\n") > screen.Text.IndexOf("Trail mix"), screen.Text);
            Assert.Contains("VIEW PDF", screen.Text);

            Assert.True(screen.Tap("FILTER/SORT") && screen.WaitFor("APPLY"), screen.Text);
            // Each tap is asserted on its own with its label in the message, so a missing control
            // is named when the test fails.
            foreach (var tap in new[] { "Group", "Snacks", "DESCRIPTION", "APPLY" })
                Assert.True(screen.Tap(tap), tap + "\n" + screen.Text);
            Assert.True(screen.WaitFor("FILTER: Snacks  SORT: DESCRIPTION"), screen.Text);
            Assert.DoesNotContain("Cola", screen.Text);
            // Sorting by description puts "Sea salt" before "Trail mix", and "Trail mix 10" before
            // "Trail mix 12" by plain text order.
            Assert.True(screen.Text.IndexOf("Sea salt") < screen.Text.IndexOf("Trail mix 10") && screen.Text.IndexOf("Trail mix 10") < screen.Text.IndexOf("Trail mix 12"), screen.Text);

            // Entering a quantity stores it at once; the item row is found by the order's ID right
            // after, with no save tap.
            screen.Enter("QTY 20020", "3");
            var order = new Repository<Order>().Get().Single();
            var item = new Repository<Item>().Get(x => x.ParentID == order.ID).Single();
            Assert.Equal(("20020", 3d), (item.Number, item.Qty));

            // A camera read narrows the list to the item of that code.
            screen.Tap("btnCamera");
            // Scan hands a code to the camera page opened by btnCamera and returns whether it was
            // taken; the list then narrows to the item with that code.
            Assert.True(screen.Scan("012345200103"), screen.Text);
            Assert.Contains("Sea salt", screen.Text);
            Assert.DoesNotContain("Trail mix", screen.Text);
        }

        [Fact]
        public void ACategoryDrillsBrowsesOrListsItsItemsAndAPdfLinkPicksAnItem()
        {
            var screen = fromTile("CATEGORIES");
            Assert.True(screen.WaitFor("My favorites"), screen.Text);
            // A swipe offers to remove the category, and Yes drops My favorites from the list.
            screen.Swipe("My favorites");
            screen.Tap("Yes");
            Assert.True(screen.WaitFor("Hardware"), screen.Text);
            Assert.DoesNotContain("My favorites", screen.Text);

            screen.Tap("Beverages");
            Assert.True(screen.WaitFor("Bottled water"), screen.Text);
            screen.Tap("Bottled water");
            // A category holding items rather than subcategories opens the action list of those
            // items instead of another level.
            Assert.True(screen.WaitFor("Shared.Views.Items.ItemActionListView"), screen.Text);
            Assert.Contains("Spring water", screen.Text);
            screen.Tap("BACK");

            Assert.True(screen.WaitFor("Soft drinks"), screen.Text);
            screen.Tap("Soft drinks");
            // Soft drinks opens a PDF page whose links name items; tapping a link adds that item
            // and shows a confirmation.
            Assert.True(screen.WaitFor("item/10020"), screen.Text);
            Assert.Contains("ItemPDFView", screen.Text);
            screen.Tap("item/10020");
            Assert.True(screen.WaitFor("Added"), screen.Text);
            screen.Tap("Okay");
            // Only the linked item is stored, with quantity 1.
            Assert.Equal(new[] { ("10020", 1d) }, stored().Select(x => (x.Number, x.Qty)));
            screen.Tap("DONE");

            Assert.True(screen.WaitFor("Soft drinks"), screen.Text);
            // Back from Soft drinks returns to the top level, where Snacks opens the browse view
            // limited to its items.
            screen.Back();
            Assert.True(screen.WaitFor("Snacks"), screen.Text);
            screen.Tap("Snacks");
            Assert.True(screen.WaitFor("Shared.Views.Items.ItemBrowseView"), screen.Text);
            Assert.Contains("Trail mix", screen.Text);
            Assert.DoesNotContain("Cola", screen.Text);
        }

        [Fact]
        public void AddingSelectedCategoriesAddsEachNewItemOnceUnderItsFirstCategory()
        {
            // Keying 10020 from the cart stores it before any category is chosen, and with an
            // empty list id, so the later bulk add must not add it again.
            var screen = fromTile("CART");
            screen.Enter("tap to key item", "10020");
            Assert.True(screen.WaitFor("Lemon-lime soda"), screen.Text);
            screen.Tap("BACK");
            screen.Tap("CATEGORIES");
            Assert.True(screen.WaitFor("All items"), screen.Text);

            // "All items" comes last, so it finds only items the other categories found.
            screen.Tap("ALL");
            // ALL selects every category, and ADD SELECTED asks for confirmation before adding
            // anything.
            screen.Tap("ADD SELECTED");
            Assert.True(screen.WaitFor("Add Selected?"), screen.Text);
            screen.Tap("Yes");

            Assert.True(screen.WaitFor("Shared.Views.Dashboards.OrderDashboardView"), screen.Text);
            var items = stored().OrderBy(x => x.Number).Select(x => x.Number + " " + x.ListId);
            // Each item appears once, tagged with the list id of the first category that found it,
            // while the keyed 10020 keeps its empty list id.
            Assert.Equal(new[] { "10010 BEV", "10020 ", "10110 BEV", "20010 SNK", "20020 SNK", "20030 SNK", "30010 HW", "30020 HW" }, items);
        }

        [Fact]
        public void CategorySearchMatchesByStartOrAnywhereAsTheSetSays()
        {
            AppHost.Init(AppHost.NewDataFolder());
            // Two categories are enough: both descriptions start with "B", but only Bottled water
            // contains "wat".
            var all = new List<Category> { new Category("BEV") { Description = "Beverages" }, new Category("W") { Description = "Bottled water" } };
            string[] found(string searchType, string text)
            {
                // Only the set's SearchType and the category list take part in filtering here, so
                // the first two arguments are null.
                var model = new CategoryViewModel(null, null, new CategorySet { SearchType = searchType }, all);
                model.TextChangedCommand.Execute(text);
                return model.Categories.Select(x => x.Category.ID).ToArray();
            }

            // Worked cases: StartsWith "b" keeps both regardless of case, StartsWith "wat" keeps
            // none, a lower-case "contains" with "WAT" keeps only W, and empty text keeps all.
            Assert.Equal(new[] { "BEV", "W" }, found("StartsWith", "b"));
            Assert.Empty(found("StartsWith", "wat"));
            Assert.Equal(new[] { "W" }, found("contains", "WAT"));
            Assert.Equal(new[] { "BEV", "W" }, found("contains", ""));
        }

        [Fact]
        public void SearchingAllItemsListsTheMatchesOrNoneAndBrowseSearchAsksTheService()
        {
            // A search with no match still opens the action list, and no "(" is expected on it.
            var screen = fromTile("SEARCH");
            screen.Enter("search all items", "nothing like it");
            Assert.True(screen.WaitFor("Shared.Views.Items.ItemActionListView"), screen.Text);
            Assert.DoesNotContain("(", screen.Text);
            screen.Tap("BACK");
            screen.Enter("search all items", "trail");
            Assert.True(screen.WaitFor("Trail mix 12 oz bag"), screen.Text);
            screen.Tap("Trail mix 12 oz bag");
            // Tapping one search result stores just that item.
            Assert.Equal(new[] { "20020" }, stored().Select(x => x.Number));

            // An order type whose parameters ask for browse search opens the browse screen, which asks the service.
            screen = fromTile("SEARCH", "Prebook");
            // Prebook's order parameters send the SEARCH tile to ItemBrowseSearchView instead of
            // the all-items search.
            Assert.True(screen.WaitFor("ItemBrowseSearchView"), screen.Text);
            screen.Enter("search for...", "chips");
            Assert.True(screen.WaitFor("Sea salt potato chips"), screen.Text);
            // OnUi reads the view model on the UI thread; the visible items must be exactly the
            // one chips item the service returned.
            Assert.Equal(new[] { "20010" }, screen.OnUi(() => ((ItemBrowseViewModel)screen.CurrentPage.BindingContext).VisibleItems.Select(x => x.Number).ToArray()));
        }
    }
}
