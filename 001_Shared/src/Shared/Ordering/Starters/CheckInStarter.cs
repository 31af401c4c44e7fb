using Shared.Ordering.Headers;
using Shared.Setup;
using Xamarin.Forms;

namespace Shared.Ordering.Starters
{
    /// <summary>
    /// Opens a check-in the way an order opens.
    /// </summary>
    public class CheckInStarter : OrderStarter
    {
        public CheckInStarter(INavigation navigation, Settings settings, Order order) : base(navigation, settings, order)
        {
        }
    }
}
