using System.Threading.Tasks;
using Shared.General;
using Shared.Setup;

namespace Shared.ViewModels.Base
{
    /// <summary>
    /// Base of the popups' view models: the settings and the busy screen.
    /// </summary>
    public class BasePopupViewModel
    {
        protected Settings settings = Settings.Instance;

        public Task ShowWaitScreen(string text)
        {
            return LoadingPage.Show(text);
        }

        public Task HideWaitScreen()
        {
            return LoadingPage.Hide();
        }
    }
}
