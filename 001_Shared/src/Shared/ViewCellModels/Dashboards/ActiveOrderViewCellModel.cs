/*
 * Presents a Header as a row of the active-orders dashboard. Every text and colour property is
 * computed from the header on each read. InSelectMode and IsSelected are the row's own state, and
 * setting either one raises PropertyChanged. The constructor builds only the swipe command. The
 * tap and long-press commands stay null until the owner assigns them.
 */
using System.ComponentModel;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Shared.Commands;
using Shared.Ordering.Headers;
using Shared.Ordering.Headers.Base;
using Shared.ViewModels.Headers;
using Shared.ViewPopups.Headers;
using Xamarin.Forms;

namespace Shared.ViewCellModels.Dashboards
{
    /// <summary>
    /// One order row of the active-orders dashboard. A tap and a long press run the commands the
    /// view model gives; a right swipe opens the order's popup.
    /// </summary>
    public class ActiveOrderViewCellModel : INotifyPropertyChanged
    {
        private bool inSelectMode;
        private bool isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public ActiveOrderViewCellModel(Header header)
        {
            Header = header;
            RightSwipeCommand = new TapCommand(rightSwipeMethod, tapThresholdMillis: 1000);
        }

        public Header Header { get; private set; }

        public TapCommand TappedCommand { get; set; }
        public TapCommand LongPressCommand { get; set; }
        public TapCommand RightSwipeCommand { get; set; }

        public string OrderIdentifier => Header.HumanRedableId;
        /// <summary>
        /// The format is month, day, two-digit year and 24-hour time. The '/' in the pattern
        /// becomes the current culture's date separator.
        /// </summary>
        public string Date => Header.Created.ToString("MM/dd/yy HH:mm");
        /// <summary>
        /// Only the first customer shows. A header with no customers gives empty strings here and
        /// in CustomerName, not null.
        /// </summary>
        public string CustomerNumber => Header.Customers.FirstOrDefault()?.Number ?? "";
        public string CustomerName => Header.Customers.FirstOrDefault()?.Name ?? "";
        public string TotalLine1 => string.Join(", ", Header.Types.Select(x => x.Description));
        /// <summary>
        /// For example, a count of 3 reads "3 ITEMS".
        /// </summary>
        public string TotalLine2 => Header.GetItemCount() + " ITEMS";
        /// <summary>
        /// A sent header shows "SENT - CONFIRM:" followed by its confirmation number. Any other
        /// header shows "OPEN".
        /// </summary>
        public string Status => Header.Sent ? "SENT - CONFIRM:" + Header.ConfirmationNumber : "OPEN";
        public Color StatusColor => Header.Sent ? Color.LightGreen : Color.LightGray;
        public Color HighlightColor => IsSelected ? Color.LightSkyBlue : Color.White;

        public bool InSelectMode
        {
            get { return inSelectMode; }
            set { inSelectMode = value; notify(nameof(InSelectMode)); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                notify(nameof(IsSelected));
                // IsNotSelected and HighlightColor are derived from isSelected, so they are
                // announced too. Without this, bound views would keep showing stale values.
                notify(nameof(IsNotSelected));
                notify(nameof(HighlightColor));
            }
        }

        public bool IsNotSelected => !isSelected;

        private void notify(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private void rightSwipeMethod()
        {
            // Headers that are not an Order get no popup. The push is started but not awaited.
            if (Header is Order order)
                PopupNavigation.Instance.PushAsync(new OrderHeaderPopup(new OrderHeaderPopupViewModel(order)));
        }
    }
}
