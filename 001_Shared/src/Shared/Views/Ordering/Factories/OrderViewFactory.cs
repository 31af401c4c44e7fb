using Shared.AppLinking;
using Shared.Ordering.Headers;
using Xamarin.Forms;

namespace Shared.Views.Ordering.Factories
{
    /// <summary>
    /// Makes the order screen for an order; an app link's item is added when it first shows.
    /// </summary>
    public static class OrderViewFactory
    {
        public static Page Create(Order order, AppLinkProperties linkProperties = null)
        {
            return new OrderView(order, linkProperties);
        }
    }
}
