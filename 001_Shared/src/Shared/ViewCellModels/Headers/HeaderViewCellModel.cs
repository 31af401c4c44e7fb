using System.Linq;
using Shared.Commands;
using Shared.Ordering.Headers.Base;
using static Shared.Delegates.Delegates;

namespace Shared.ViewCellModels.Headers
{
    /// <summary>
    /// One row of the home list: the header's customer, readable id, types and state. A tap runs
    /// ItemTappedCommand with the row.
    /// </summary>
    public class HeaderViewCellModel
    {
        public HeaderViewCellModel(Header header)
        {
            Header = header;
        }

        public Header Header { get; private set; }

        public bool Sent => Header.Sent;

        public TapCommand ItemTappedCommand { get; set; }
        /// <summary>
        /// Runs on a right swipe over the row; a tap just after it is ignored. An order's row opens
        /// the order's popup; other rows do nothing.
        /// </summary>
        public TapCommand SwipeRightCommand { get; set; } = new TapCommand(() => { });
        public OnHeaderDeletedDelegate OnHeaderDeleted { get; set; }

        public string CustomerText
        {
            get
            {
                var customer = Header.Customers.FirstOrDefault();
                return customer == null ? "" : customer.Name + " (" + customer.Number + ")";
            }
        }

        public string DetailText
        {
            get
            {
                return Header.HumanRedableId + "  " + string.Join(", ", Header.Types.Select(x => x.Description));
            }
        }

        public virtual string StatusText
        {
            get
            {
                return Sent ? "SENT - CONFIRM:" + Header.ConfirmationNumber : "OPEN";
            }
        }
    }
}
