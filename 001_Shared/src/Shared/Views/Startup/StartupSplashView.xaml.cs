/*
 * Startup splash page whose behaviour comes from a SplashViewModel, which is given this page's
 * navigation.
 */
using Shared.ViewModels.Startup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Shared.Views.Startup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartupSplashView : ContentPage
    {
        public StartupSplashView()
        {
            InitializeComponent();
            BindingContext = new SplashViewModel(Navigation);
        }
    }
}
