using Shared.ViewModels.Status;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Shared.Views.Status
{
    /// <summary>
    /// Shown while the service reports the device disabled; its view model waits for the device
    /// to be enabled and starts the app again.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatusDisabledView : ContentPage
    {
        public StatusDisabledView()
        {
            InitializeComponent();
            BindingContext = new StatusDisabledViewModel(Navigation);
        }
    }
}
