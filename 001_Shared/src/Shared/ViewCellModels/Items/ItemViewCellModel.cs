using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Shared.Commands;
using Shared.Controls.Buttons;
using Shared.Helpers.Items;
using Shared.Ordering.Elements;
using static Shared.Delegates.Delegates;

namespace Shared.ViewCellModels.Items
{
    /// <summary>
    /// One item row of an item list: the item's description, number, price and quantity, and its
    /// first tile action. A quantity typed into the row is confirmed when it reaches the item's
    /// high quantity, then saved.
    /// </summary>
    public class ItemViewCellModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ItemViewCellModel(Item item)
        {
            Item = item;
            ActionCommand = new TapCommand(() => OnTileActionClicked?.Invoke(Item, Action));
        }

        public Item Item { get; set; }
        public ICommand LinkTappedCommand { get; set; }
        public ICommand ActionCommand { get; }
        public OnItemTileActionClickedHandler OnTileActionClicked { get; set; }

        public string Description => Item.Details?.Description ?? "looking up...";
        public string Number => Item.Number;
        public string PriceText => Item.Details == null ? "" : "$" + Item.Details.SRP1.ToString("F2", CultureInfo.InvariantCulture);
        public string QtyPlaceholder => "QTY " + Item.Number;

        public TileActionViewModel Action => Item.Details?.TileActions?.FirstOrDefault();
        public bool HasAction => Action != null;

        public string Qty
        {
            get
            {
                return Item.Qty.ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out double qty) && qty != Item.Qty)
                    changeQty(qty);
            }
        }

        private async void changeQty(double qty)
        {
            if (await ItemQtyHelper.Assess(Item, qty))
            {
                Item.Qty = qty;
                Item.Save(true);
            }
            Refresh();
        }

        /// <summary>
        /// Tells the row that its item changed.
        /// </summary>
        public void Refresh()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }
}
