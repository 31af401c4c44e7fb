/*
 * Page code-behind that loads its XAML, hides the navigation bar and binds to a view model built
 * from this page's navigation and the given order.
 */
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.ViewModels.FTNI;
using Shared.Ordering.Headers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Shared.Views.FTNI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FTNIAddPaymentView : ELRANEXContentPage
    {

        public FTNIAddPaymentView(Order order)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new FTNIAddPaymentViewModel(this.Navigation, order);
        }
    }
}
