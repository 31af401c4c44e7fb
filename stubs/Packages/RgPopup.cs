// Stand-in for Rg.Plugins.Popup: a PopupPage is a ContentPage shown on the app's modal stack
// (Application.Current.MainPage.Navigation); PopupNavigation.Instance pushes and pops it there.
// The animation settings are kept but not played (there is no renderer to play them).
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    // Only imported by the app (ViewFilterPopup.xaml.cs); it makes the namespace exist.
    public static class Popup
    {
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center
    }
}

namespace Rg.Plugins.Popup.Animations
{
    using Rg.Plugins.Popup.Enums;

    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public ScaleAnimation Animation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        private static INavigation Navigation => Application.Current.MainPage.Navigation;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return Navigation.PushModalAsync(page, animate);
        }

        // Closes the top popup; does nothing when the top modal page is not a popup.
        public async Task PopAsync(bool animate = true)
        {
            if (Navigation.ModalStack.LastOrDefault() is PopupPage)
                await Navigation.PopModalAsync(animate);
        }

        // Closes the popups on top of the modal stack.
        public async Task PopAllAsync(bool animate = true)
        {
            while (Navigation.ModalStack.LastOrDefault() is PopupPage)
                await Navigation.PopModalAsync(animate);
        }
    }
}
