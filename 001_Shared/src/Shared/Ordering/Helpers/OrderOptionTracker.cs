using System.Collections.Generic;
using System.Linq;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Headers;

namespace Shared.Ordering.Helpers
{
    /// <summary>
    /// Tracks the options chosen on an order's items: whether a required option, or one that
    /// alerts, is still without a value on a live item.
    /// </summary>
    public class OrderOptionTracker
    {
        private Order order;

        public OrderOptionTracker(Order order)
        {
            this.order = order;
        }

        public bool Incomplete => empty().Any(x => x.Required);

        public bool Warnings => empty().Any(x => x.Alert);

        private IEnumerable<Option> empty()
        {
            return order.All().Where(x => !x.Deleted && x.Details != null)
                .SelectMany(x => x.Details.OptionList)
                .Where(x => string.IsNullOrEmpty(x.Value));
        }
    }
}
