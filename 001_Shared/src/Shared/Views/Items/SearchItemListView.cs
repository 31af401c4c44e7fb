/*
 * Builds a search page for one order: an entry whose return key runs an item search on the web
 * service and pushes an ItemActionListView with the results, plus BACK, which pops the page.
 */
using Shared.Commands;
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.Controls.Panels;
using Shared.General;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Setup;
using Shared.WebApi;
using Shared.WebApi.Objects;
using Xamarin.Forms;

namespace Shared.Views.Items
{
    /// <summary>
    /// Searches all the service's items by text; the matches open as a list whose tapped items
    /// join the order.
    /// </summary>
    public class SearchItemListView : ELRANEXContentPage
    {
        public SearchItemListView(Order order)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            BackCommand = new TapCommand(() => Navigation.PopAsync(false));

            var search = new Entry { Placeholder = "search all items" };
            search.ReturnCommand = new TapCommand(async () =>
            {
                var settings = Settings.Instance;
                // The loading page covers the search call and is hidden before navigating on.
                await LoadingPage.Show("searching items...");
                // A null Text becomes an empty search and surrounding spaces are trimmed, so "
                // bolt " searches for "bolt".
                var response = await new WebApiItem(settings).Search(settings.User, order, new Filter(), search.Text?.Trim() ?? "");
                await LoadingPage.Hide();
                // The result list is headed by a category made on the spot, its description built
                // from the untrimmed text.
                var category = new Category("") { Description = "SEARCH: " + search.Text };
                // A null response passes nulls on, which ItemActionListView shows as an empty
                // list.
                await Navigation.PushAsync(new ItemActionListView(order, category, null, response?.ItemSetDisplay, response?.ItemDetails), false);
            });

            var back = new BackButton { HeightRequest = 60, Command = BackCommand };
            Content = new StackLayout { Children = { new HeaderPanel { TopLine = order.HumanRedableId, BottomLine = "SEARCH" }, search, new ContentView { VerticalOptions = LayoutOptions.FillAndExpand }, back } };
        }
    }
}
