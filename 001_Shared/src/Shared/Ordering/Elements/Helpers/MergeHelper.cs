using System.Linq;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Headers;

namespace Shared.Ordering.Elements.Helpers
{
    /// <summary>
    /// Merges a looked-up item into the order's existing line of the same number: the line takes
    /// the item's quantity and the item is deleted.
    /// </summary>
    public class MergeHelper
    {
        private Order order;
        private Item item;

        public MergeHelper(Order order, Item item)
        {
            this.order = order;
            this.item = item;
        }

        /// <summary>
        /// The other live line whose number is the detail's; null when there is none.
        /// </summary>
        public Item ItemToMergeWith(ItemDetail detail)
        {
            return order.All().FirstOrDefault(x => x != item && !x.Deleted && x.Number == detail.Number);
        }

        public void Merge(Item line)
        {
            line.Qty += item.Qty;
            line.Save(true);

            item.Deleted = true;
            item.Save(true);
            order.Remove(item);

            order.NotifyItemDeleted(item);
            order.NotifyItemModified(line);
        }
    }
}
