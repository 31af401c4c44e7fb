using Shared.AppLinking;
using Shared.Ordering.Headers;
using Xamarin.Forms;

namespace Shared.Views.Ordering.Factories
{
    /// <summary>
    /// Makes the order screen for an order. Its view model, which binds the order, is not written
    /// yet.
    /// </summary>
    public static class OrderViewFactory
    {
        public static Page Create(Order order, AppLinkProperties linkProperties = null)
        {
            return new OrderView();
        }
    }
}
