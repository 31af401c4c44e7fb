/*
 * Start pushes an ARView for the held AR onto the given navigation stack, with animation turned
 * off.
 */
using Shared.Ordering.Headers;
using Shared.Setup;
using Shared.Views.Headers;
using Xamarin.Forms;

namespace Shared.Ordering.Starters
{
    /// <summary>
    /// Opens an AR record.
    /// </summary>
    public class ARStarter
    {
        private INavigation navigation;
        private Settings settings;
        private AR ar;

        public ARStarter(INavigation navigation, Settings settings, AR ar)
        {
            this.navigation = navigation;
            this.settings = settings;
            this.ar = ar;
        }

        /// <summary>
        /// Because this is async void, the caller cannot await the push.
        /// </summary>
        public async void Start()
        {
            await navigation.PushAsync(new ARView(ar), false);
        }
    }
}
