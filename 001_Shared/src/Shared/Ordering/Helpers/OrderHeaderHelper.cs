using System.Linq;
using Shared.Ordering.Headers;

namespace Shared.Ordering.Helpers
{
    /// <summary>
    /// The header lines that name an order: its types, or with a custom header its customer
    /// number and types.
    /// </summary>
    public class OrderHeaderHelper
    {
        private readonly Order order;

        public OrderHeaderHelper(Order order)
        {
            this.order = order;
        }

        public string TypeHeader => string.Join(" / ", order.Types.Select(x => x.Description)).ToUpper();

        public string CustomHeader => (order.Customers.LastOrDefault()?.Number + " " + TypeHeader).Trim();
    }
}
