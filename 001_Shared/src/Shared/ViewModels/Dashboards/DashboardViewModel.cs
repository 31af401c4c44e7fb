/*
 * Dashboard view model that, when its view appears, fills the header container from settings and
 * waits for the navigation stack to hold a page. It then either opens an order view for the app
 * link passed at construction, or starts header creation. The link is used once and then cleared.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Shared.ViewModels.Base;
using Shared.AppLinking;
using P42.Utils;
using System.Runtime.CompilerServices;
using Shared.Delegates;
using Shared.Ordering.Headers.Base;
using Shared.Ordering.Headers;
using Shared.Ordering.Headers.Architects;
using Shared.Ordering.Creators;
using Shared.Ordering.Containers;
using Shared.Ordering.Starters;

namespace Shared.ViewModels.Dashboards
{
    public class DashboardViewModel : BaseViewModel
    {
        AppLinkProperties linkProperties;
        public DashboardViewModel(Xamarin.Forms.INavigation navigation, AppLinkProperties appLinkProperties = null)
            : base(navigation)
        {
            linkProperties = appLinkProperties;
        }

        public override async void ViewAppearing(bool firstAppearance)
        {
            base.ViewAppearing(firstAppearance);
            HeaderContainer.Populate(settings);
            await Task.Delay(1000);
            // Polls every 100 ms, after the one-second pause, until at least one page is on the
            // stack, and only then navigates.
            while (navigation.NavigationStack.Count == 0)
                await Task.Delay(100);
            
            if (linkProperties != null)
                enter(linkProperties.Header);
            else
                proceed();
        }
        void proceed()
        {
            HeaderArchitect headerArchitect = new HeaderArchitect();
            HeaderCreator headerCreator = new HeaderCreator(navigation, settings, headerArchitect, headerCreated);
            headerCreator.Next();
        }

        void enter (Header header)
        {
            // The `as` cast yields null when the header isn't an Order.
            OrderStarter orderStarter = new OrderStarter(navigation, settings, header as Order);
            orderStarter.ShowOrderView(linkProperties.Clone());
            // Clearing the link makes later appearances take the proceed path instead of reopening
            // the same order.
            linkProperties = null;
        }

        void headerCreated (Header header)
        {

        }
    }
}
