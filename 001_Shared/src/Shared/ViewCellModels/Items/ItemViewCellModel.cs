using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Shared.Commands;
using Shared.Controls.Buttons;
using Shared.Helpers.Items;
using Shared.Ordering.Elements;
using Shared.Ordering.Factories;
using Xamarin.Forms;
using static Shared.Delegates.Delegates;

namespace Shared.ViewCellModels.Items
{
    /// <summary>
    /// One item row of an item list: the item's description, number, price and quantity, and its
    /// first tile action and its options. A quantity typed into the row is confirmed when it reaches
    /// the item's high quantity, then saved, and the order's totals follow.
    /// </summary>
    public class ItemViewCellModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ItemViewCellModel(Item item)
        {
            Item = item;
            ActionCommand = new TapCommand(() => OnTileActionClicked?.Invoke(Item, Action));
            OptionsCommand = new TapCommand(showOptions, tapThresholdMillis: 1000);
        }

        public Item Item { get; set; }
        public ICommand LinkTappedCommand { get; set; }
        public ICommand ActionCommand { get; }
        public ICommand OptionsCommand { get; }
        public OnItemTileActionClickedHandler OnTileActionClicked { get; set; }

        public string Description => Item.Details?.Description ?? "looking up...";
        public string Number => Item.Number;
        public string PriceText => Item.Details == null ? "" : "$" + Item.Details.SRP1.ToString("F2", CultureInfo.InvariantCulture);
        public string QtyPlaceholder => "QTY " + Item.Number;

        public TileActionViewModel Action => Item.Details?.TileActions?.FirstOrDefault();
        public bool HasAction => Action != null;
        public bool HasOptions => Item.Details?.OptionList?.Count > 0;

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
                Item.Touched = true;
                Item.Save(true);
                Item.Order?.TotalAccessor.Refresh();
            }
            Refresh();
        }

        /// <summary>
        /// Opens the editor of each of the item's options that has one, the first on top; each
        /// DONE or BACK leads to the next.
        /// </summary>
        private async void showOptions()
        {
            var factory = new OptionViewFactory();
            var views = Item.Details.OptionList.Select(x => factory.Create(Item, x, false)).Where(x => x != null).Reverse().ToList();
            foreach (var view in views)
                await Application.Current.MainPage.Navigation.PushAsync(view.Page, false);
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
