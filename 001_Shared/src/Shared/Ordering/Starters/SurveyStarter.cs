using Shared.Ordering.Headers;
using Shared.Setup;
using Xamarin.Forms;

namespace Shared.Ordering.Starters
{
    /// <summary>
    /// Opens a survey the way an order opens.
    /// </summary>
    public class SurveyStarter : OrderStarter
    {
        public SurveyStarter(INavigation navigation, Settings settings, Order order) : base(navigation, settings, order)
        {
        }
    }
}
