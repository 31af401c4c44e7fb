using Shared.Ordering.Headers;

namespace Shared.ViewCellModels.Headers
{
    public class OrderViewCellModel : HeaderViewCellModel
    {
        public OrderViewCellModel(Order order) : base(order)
        {
            Order = order;
        }

        public Order Order { get; private set; }

        public override string StatusText
        {
            get
            {
                return base.StatusText + " - " + Order.GetItemCount() + " ITEMS";
            }
        }
    }
}
