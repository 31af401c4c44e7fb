using Shared.Ordering.Headers;

namespace Shared.Ordering.Helpers
{
    /// <summary>
    /// Access to an order's totals.
    /// </summary>
    public class TotalAccessor
    {
        private Order order;

        public TotalAccessor(Order order)
        {
            this.order = order;
        }
    }
}
