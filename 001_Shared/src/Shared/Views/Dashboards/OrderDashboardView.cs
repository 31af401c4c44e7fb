using Shared.AppLinking;
using Shared.Controls.Pages;
using Shared.Controls.Panels;
using Shared.Ordering.Headers;
using Xamarin.Forms;

namespace Shared.Views.Dashboards
{
    /// <summary>
    /// An order's dashboard of tiles; parentView names the tile it was opened from. So far it shows
    /// only its header: the tiles come with the dashboard's view model.
    /// </summary>
    public class OrderDashboardView : ELRANEXContentPage
    {
        public OrderDashboardView(Order order, AppLinkProperties linkProperties, string parentView)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            Content = new HeaderPanel { TopLine = order.HumanRedableId, BottomLine = "DASHBOARD" };
        }
    }
}
