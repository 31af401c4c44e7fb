/*
 * Builds a page that hides its navigation bar and binds to a view model made from the page's
 * navigation, an order and an optional invoice list.
 */
using System.Collections.Generic;
using Shared.Controls.Pages;
using Shared.ViewModels.FTNI;
using Shared.Ordering.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Shared.WebApi.FTNI;

namespace Shared.Views.FTNI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FTNIPaymentListView : ELRANEXContentPage
    {
        public FTNIPaymentListView(Order order, List<Invoice> selectedInvoices = null)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // selectedInvoices reaches the view model as null when the caller omits it.
            BindingContext = new FTNIPaymentListViewModel(Navigation, order, selectedInvoices);
        }
    }
}
