/*
 * Classifies a received item's quantity against its shipped quantity.
 */
using Shared.Ordering.Elements.Enums;

namespace Shared.Ordering.Elements.Helpers
{
    public class ReceivingItemHelper
    {
        /// <summary>
        /// The quantity received against the quantity shipped.
        /// </summary>
        public ReceivingStatus GetStatus(Item item)
        {
            // Missing details count as zero shipped, so any positive quantity reads OVER and zero
            // reads EXACT.
            double shipped = item.Details?.Shipped ?? 0;

            if (item.Qty > shipped)
                return ReceivingStatus.OVER;
            if (item.Qty < shipped)
                return ReceivingStatus.UNDER;
            return ReceivingStatus.EXACT;
        }
    }
}
