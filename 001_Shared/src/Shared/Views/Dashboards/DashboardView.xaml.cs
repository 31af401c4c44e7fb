using Shared.AppLinking;
using Shared.Controls.Pages;
using Shared.ViewModels.Dashboards;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Shared.Views.Dashboards
{
    /// <summary>
    /// The dashboard home screen: it leads straight into a new order, or into the order a link
    /// names.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardView : ELRANEXContentPage
    {
        public DashboardView(AppLinkProperties appLinkProperties)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new DashboardViewModel(Navigation, appLinkProperties);
        }
    }
}
