/*
 * Loads the supplier activation page's XAML, hides the navigation bar and binds the page to an
 * ActivateSupplierViewModel given this page's Navigation.
 */
using Shared.Controls.Pages;
using Shared.ViewModels.Activation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Shared.Views.Activation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivateSupplierView : ELRANEXContentPage
    {
        public ActivateSupplierView()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new ActivateSupplierViewModel(Navigation);
        }
    }
}
