using Shared.Ordering.Headers;

namespace Shared.Ordering.Helpers
{
    /// <summary>
    /// Tracks the options chosen on an order's items.
    /// </summary>
    public class OrderOptionTracker
    {
        private Order order;

        public OrderOptionTracker(Order order)
        {
            this.order = order;
        }
    }
}
