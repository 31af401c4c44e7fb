using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Shared.Helpers.Navigation
{
    /// <summary>
    /// Stack moves beyond a single pop.
    /// </summary>
    public class NavigationHelper
    {
        private INavigation navigation;

        public NavigationHelper(INavigation navigation)
        {
            this.navigation = navigation;
        }

        /// <summary>
        /// Removes every page between the newest page of viewType and the top page, so that the
        /// caller's next pop lands on it. Nothing is removed when no such page is in the stack.
        /// </summary>
        public Task PopToViewType(System.Type viewType)
        {
            var stack = navigation.NavigationStack.ToList();
            int index = stack.FindLastIndex(x => viewType.IsInstanceOfType(x));

            if (index >= 0)
            {
                for (int n = index + 1; n < stack.Count - 1; n++)
                    navigation.RemovePage(stack[n]);
            }

            return Task.CompletedTask;
        }
    }
}
