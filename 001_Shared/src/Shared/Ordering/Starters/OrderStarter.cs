/*
 * Opens an order's working screen after confirming connectivity, first refreshing the order's
 * server-side parameters when they are marked updatable. The header type and the home-screen
 * setting choose between an item browse page, a dashboard and a factory-built order view, each
 * pushed onto the given navigation stack without animation. Before the dashboard or factory view,
 * items from the initial filter that the order lacks can be fetched and added, unless the starter
 * was started for a new order or the parameters turn the refresh off.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxvoNix.DTO.Responses;
using Shared.AppLinking;
using Shared.Background.Factories;
using Shared.Connectivity;
using Shared.Controls.Pages;
using Shared.General;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Enums;
using Shared.Ordering.Headers;
using Shared.Setup;
using Shared.Views.Dashboards;
using Shared.Views.Items;
using Shared.Views.Ordering;
using Shared.Views.Ordering.Factories;
using Shared.WebApi;
using Shared.WebApi.Objects;
using Xamarin.Forms;

namespace Shared.Ordering.Starters
{
    /// <summary>
    /// The fields are protected and Start is virtual, so a subclass can replace the entry step and
    /// still call ShowOrderView.
    /// </summary>
    public class OrderStarter
    {
        protected INavigation navigation;
        protected Order order;
        protected Settings settings;

        /// <summary>
        /// Set by Start and read by refreshInitialItems; calling ShowOrderView directly keeps the
        /// last value, false by default.
        /// </summary>
        private bool onCreation;
        
        public OrderStarter(
            INavigation navigation,
            Settings settings,
            Order order)
        {
            this.navigation = navigation;
            this.order = order;
            this.settings = settings;
        }

        /// <summary>
        /// As an async void method it can't be awaited, so the caller continues before the view is
        /// pushed. Nothing is shown when AssessAndAlert reports no connection.
        /// </summary>
        public virtual async void Start(bool onCreation = false)
        {
            this.onCreation = onCreation;
            if (!await ConnectionV2.AssessAndAlert(true, false, true))
            {
                return;
            }

            await ShowOrderView();
        }

        public async Task ShowOrderView(AppLinkProperties linkProperties = null)
        {
            // Each field of the response replaces the order's copy, and the ParameterReader is
            // rebuilt so later checks in this method see the refreshed values.
            if (order.ParameterReader.UpdatableParams)
            {
                await LoadingPage.Show("Updating parameters...");

                var proxy = new WebApiOrder(settings);
                
                var response = await proxy.Parameters(settings.User, order.Customers, order.Types);

                order.Parameters = response.Parameters;
                order.Totals = response.Totals;
                order.Startups = response.Startups;
                order.Shortcuts = response.Shortcuts;
                order.DashboardItems = response.DashboardItems;
                order.Filters = response.Filters;
                order.Sorts = response.Sorts;
                
                order.ParameterReader = new ParameterReader(order.Parameters);

                order.Save(true);

                await LoadingPage.Hide();
            }
            
            var settingsReader = new SettingsReader(settings);

            // Browse headers take precedence over the home-screen setting and skip the
            // initial-item refresh.
            if (order.ParameterReader.TypeOfHeader == TypeOfHeader.Browse)
            {
                await LoadingPage.Show("Loading items...");

                var parameters = new BrowseRequestParameters();
                parameters.Keywords = new List<string>();
                parameters.Keywords.AddRange(order.ParameterReader.InitialItemsFilter);

                var proxy = new WebApiItem(settings);

                BrowsableItems items = null;
                var response = await proxy.Browse(settings.User, order, parameters);
                if (response != null)
                {
                    items = response.BrowsableItems;
                }

                // A null response or a null item set falls back to an empty BrowsableItems, so the
                // browse view still opens.
                if (items == null)
                {
                    items = new BrowsableItems();
                }
                
                var view = new ItemBrowseView(order, items);
                
                await this.navigation.PushAsync(view, false);

                await LoadingPage.Hide();
            }
            else if (settingsReader.HomeScreen == "dashboard")
            {
                // Chosen only when HomeScreen is exactly dashboard; the comparison is
                // case-sensitive.
                await this.refreshInitialItems(order);

                var view = new OrderDashboardView(order, linkProperties, null);

                await navigation.PushAsync(view, false);
            }
            else
            {
                await this.refreshInitialItems(order);

                var view = OrderViewFactory.Create(order);

                await navigation.PushAsync(view, false);
            }
        }

        /// <summary>
        /// Each filter value becomes a Category with that ID, and all of them are searched together
        /// with an empty search text.
        /// </summary>
        private async Task refreshInitialItems(Order order)
        {
            if (onCreation)
            {
                return;
            }
            
            if (!order.ParameterReader.RefreshInitialItems)
            {
                return;
            }

            await LoadingPage.Show("refreshing item set");

            var list = order.ParameterReader.InitialItemsFilter;

            // With an empty filter list no search runs, but the loading page shown above is still
            // hidden.
            if (list.Length > 0)
            {
                var categories = new List<Category>();
                foreach (var item in list)
                {
                    categories.Add(new Category() { ID = item });
                }

                var filter = new Filter(categories);

                var proxy = new WebApiItem(settings);
                var response = await proxy.Search(settings.User, order, filter, "");

                var items = order.All();

                // Example: the search returns numbers 10, 11 and 12 and the order already holds
                // 11. Items 10 and 12 are then created, tagged with the last category's ID, filled
                // from their details, added to the order and saved.
                foreach (var detail in response.ItemDetails)
                {
                    if (!items.Any(x => x.Number == detail.Number))
                    {
                        var item = new Item(order, detail.Number);
                        item.ListId = categories.LastOrDefault().ID;
                        item.ApplyDetails(detail);
                        order.Add(item);
                        item.Save(true);
                    }
                }

            }

            await LoadingPage.Hide();
        }
    }
}
