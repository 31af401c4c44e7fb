using Shared.Ordering.Elements.Enums;

namespace Shared.Ordering.Elements.Helpers
{
    public class CheckInItemHelper
    {
        /// <summary>
        /// An item without a shipped quantity is off the list; a shipped one the rep has not
        /// touched is only shipped; a counted one is over, under or right on what was shipped.
        /// </summary>
        public CheckInStatus GetStatus(Item item)
        {
            double shipped = item.Details?.Shipped ?? 0;

            if (shipped <= 0)
                return CheckInStatus.OFFLIST;
            if (!item.Touched)
                return CheckInStatus.SHIPPED;
            if (item.Qty > shipped)
                return CheckInStatus.OVER;
            if (item.Qty < shipped)
                return CheckInStatus.UNDER;
            return CheckInStatus.RIGHTON;
        }
    }
}
