using System;
using System.Linq;
using System.Threading.Tasks;
using IxvoNix.DTO.Responses.Base;
using Shared.Ordering.Containers;
using Shared.Ordering.Enums;
using Shared.Ordering.Headers;
using Shared.Ordering.Headers.Architects;
using Shared.Ordering.Headers.Base;
using Shared.Ordering.Helpers;
using Shared.Ordering.Starters;
using Shared.Setup;
using Shared.ViewModels.Creation;
using Shared.Views.Dashboards;
using Shared.Views.Creation;
using Shared.WebApi;
using Xamarin.Forms;
using static Shared.Delegates.Delegates;

namespace Shared.Ordering.Creators
{
    /// <summary>
    /// Leads the rep through creating a header: the customer, the order types, then the order.
    /// Each step fills the architect and calls Next again.
    /// </summary>
    public class HeaderCreator
    {
        private INavigation navigation;
        private Settings settings;
        private HeaderArchitect architect;
        private OnHeaderCreatedDelegate onHeaderCreated;

        public HeaderCreator(INavigation navigation, Settings settings, HeaderArchitect architect, OnHeaderCreatedDelegate onHeaderCreated = null)
        {
            this.navigation = navigation;
            this.settings = settings;
            this.architect = architect ?? new HeaderArchitect();
            this.onHeaderCreated = onHeaderCreated;
        }

        /// <summary>
        /// Shows the customer list, then the order types, then reuses an open header of an
        /// OnlyOne type or creates, saves and opens the new one.
        /// </summary>
        public async void Next()
        {
            // On the dashboard home the open orders come first (not while an order is open above
            // it); their NEW comes back here.
            var top = navigation.NavigationStack.LastOrDefault();
            if (architect.Customers.Count == 0 && new SettingsReader(settings).HomeScreen == "dashboard" && !(top is ActiveDashboardViewV2))
            {
                if (top is DashboardView)
                    await navigation.PushAsync(new ActiveDashboardViewV2(architect, onHeaderSelected), false);
            }
            else if (architect.Customers.Count == 0)
            {
                var response = await new WebApiOrder(settings).Customers(settings.User);
                if (!await succeeded(response))
                    return;

                var page = App.Customizer?.GetCustomCustomerList(navigation, architect, response.CustomerSet, response.Customers, onHeaderCreated)
                    ?? new CustomerBrowseView(architect, response.CustomerSet, response.Customers, response.Filters, response.Sorts, response.Parameters, onHeaderCreated);
                await navigation.PushAsync(page, false);
            }
            else if (architect.Types.Count == 0)
            {
                var response = await new WebApiOrder(settings).Types(settings.User, architect.Customers);
                if (!await succeeded(response))
                    return;

                var types = response.Types.Select(x => App.Customizer?.GetTypeItemViewCellModel(architect, x) ?? new TypeItemViewCellModel(architect, x)).ToList();
                await navigation.PushAsync(new TypeBrowseView(types, type =>
                {
                    architect.Types.Add(type.Type);
                    Next();
                }), false);
            }
            else
            {
                var helper = new OrderTypeHelper(architect.Customers[0], architect.Types[0], settings);
                if (helper.UseExisting())
                {
                    await returnHome();
                    helper.Navigate(navigation);
                    return;
                }

                var header = await create();
                if (header == null)
                    return;

                await returnHome();
                start(header);
            }
        }

        /// <summary>
        /// Makes the header of the given type values (in order; empty ones are skipped) without
        /// screens. Null when the service does not offer such a type.
        /// </summary>
        public async Task<Header> AutomateCreation(Settings settings, string[] orderTypes)
        {
            var response = await new WebApiOrder(settings).Types(settings.User, architect.Customers);
            if (!await succeeded(response))
                return null;

            foreach (var value in orderTypes.Where(x => !string.IsNullOrEmpty(x)))
            {
                var item = response.Types.FirstOrDefault(x => string.Equals(x.Type.Value, value, StringComparison.OrdinalIgnoreCase));
                if (item == null)
                    return null;
                architect.Types.Add(item.Type);
            }

            return await create();
        }

        private async Task<Header> create()
        {
            var response = await new WebApiOrder(settings).Parameters(settings.User, architect.Customers, architect.Types);
            if (!await succeeded(response))
                return null;

            architect.Parameters = response.Parameters;
            architect.Totals = response.Totals;
            architect.Startups = response.Startups;
            architect.Shortcuts = response.Shortcuts;
            architect.DashboardItems = response.DashboardItems;
            architect.Filters = response.Filters;
            architect.Sorts = response.Sorts;

            var header = architect.Build(settings.User);
            // An order's instructions come with it, so that its requirements count before META opens.
            var meta = header is Order ? await new WebApiOrder(settings).Meta(settings.User, architect.Customers, architect.Types) : null;
            header.Instructions = meta?.Instructions ?? header.Instructions;
            header.Save(true);
            HeaderContainer.All.Insert(0, header);
            onHeaderCreated?.Invoke(header);
            return header;
        }

        /// <summary>
        /// Closes the creation screens; the home page's navigation opens the header.
        /// </summary>
        private async Task returnHome()
        {
            var home = navigation.NavigationStack[0].Navigation;
            await navigation.PopToRootAsync(false);
            navigation = home;
        }

        private void onHeaderSelected(HeaderArchitect architect, Header selected, bool startNew)
        {
            if (startNew)
                Next();
            else
                start(selected, false);
        }

        private void start(Header header, bool onCreation = true)
        {
            if (header is AR ar)
            {
                new ARStarter(navigation, settings, ar).Start();
                return;
            }

            var order = (Order)header;
            var type = order.ParameterReader.TypeOfHeader;
            var starter = type == TypeOfHeader.CheckIn ? new CheckInStarter(navigation, settings, order)
                : type == TypeOfHeader.Survey ? new SurveyStarter(navigation, settings, order)
                : new OrderStarter(navigation, settings, order);
            starter.Start(onCreation);
        }

        /// <summary>
        /// Shows the service's message when a reply is missing or failed.
        /// </summary>
        private async Task<bool> succeeded(Response response)
        {
            if (response?.Status == Status.Success)
                return true;

            if (navigation != null)
                await Application.Current.MainPage.DisplayAlert("Order", response?.Message ?? "The service could not be reached.", "Okay");
            return false;
        }
    }
}
