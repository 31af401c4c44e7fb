using Shared.Controls.Pages;
using Shared.ViewModels.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Shared.Views.Headers
{
    /// <summary>
    /// The home screen: the orders and AR records on the device, with new and send.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderView : ELRANEXContentPage
    {
        public HeaderView()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new HeaderViewModel(Navigation);
        }
    }
}
