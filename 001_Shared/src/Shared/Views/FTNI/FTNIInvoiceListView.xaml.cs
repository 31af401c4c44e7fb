/*
 * Displays invoices for one order on a page with no navigation bar, binding it to a view model
 * built from the order and the page's navigation.
 */
using Shared.Controls.Pages;
using Shared.Ordering.Headers;
using Shared.ViewModels.FTNI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Shared.Views.FTNI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FTNIInvoiceListView : ELRANEXContentPage
    {
        public FTNIInvoiceListView(Order order)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The view model gets this page's Navigation object alongside the order.
            BindingContext = new FTNIInvoiceListViewModel(Navigation, order);
        }
    }
}
