using Shared.AppLinking;
using Shared.Controls.Pages;
using Shared.Controls.Panels;
using Shared.Ordering.Headers;
using Xamarin.Forms;

namespace Shared.Views.Dashboards
{
    /// <summary>
    /// Stands in for OrderDashboardView.cs until the screens its tiles open (issues 10, 11, 13) are
    /// in the build: then delete this file and the two Compile Remove lines of the dashboard.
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
