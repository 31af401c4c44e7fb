using Shared.Controls.Pages;
using Shared.Ordering.Headers;
using Shared.ViewModels.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Shared.Views.Headers
{
    /// <summary>
    /// An AR record: its details and invoices, and the cash and check collected.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ARView : ELRANEXContentPage
    {
        public ARView(AR ar)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new ARViewModel(Navigation, ar);
        }
    }
}
