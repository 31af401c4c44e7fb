/*
 * Home-list row for an Order. It adds the item count to the base status, and it replaces the base
 * class's do-nothing swipe command with one that opens the order's header popup.
 */
using Rg.Plugins.Popup.Services;
using Shared.Commands;
using Shared.Ordering.Headers;
using Shared.ViewModels.Headers;
using Shared.ViewPopups.Headers;

namespace Shared.ViewCellModels.Headers
{
    public class OrderViewCellModel : HeaderViewCellModel
    {
        public OrderViewCellModel(Order order) : base(order)
        {
            Order = order;
            SwipeRightCommand = new TapCommand(swipeRightMethod, tapThresholdMillis: 1000);
        }

        public Order Order { get; private set; }

        public override string StatusText
        {
            get
            {
                // For example, an open order with 3 items reads "OPEN - 3 ITEMS".
                return base.StatusText + " - " + Order.GetItemCount() + " ITEMS";
            }
        }

        private void swipeRightMethod()
        {
            // The row's OnHeaderDeleted is read at swipe time and handed to the popup's model.
            OrderHeaderPopupViewModel model = new OrderHeaderPopupViewModel(Order) { OnHeaderDeleted = OnHeaderDeleted };
            PopupNavigation.Instance.PushAsync(new OrderHeaderPopup(model));
        }
    }
}
