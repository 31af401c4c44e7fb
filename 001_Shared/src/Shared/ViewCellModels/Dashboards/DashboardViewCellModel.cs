using System.ComponentModel;
using Shared.Dashboard;
using Shared.Commands;
using Xamarin.Forms;

namespace Shared.ViewCellModels.Dashboards
{
    /// <summary>
    /// One dashboard tile: its item, and for "items" tiles the lines and quantity on the order
    /// in its categories. A carousel or bottom tile runs itemTappedCommand with this model.
    /// </summary>
    public class DashboardViewCellModel : INotifyPropertyChanged
    {
        public TapCommand itemTappedCommand;

        public event PropertyChangedEventHandler PropertyChanged;

        public DashboardViewCellModel(DashboardItem item)
        {
            Item = item;
        }

        public DashboardItem Item { get; private set; }

        public double Height => Item.Height;

        public string Text => Item.Text;

        public Color Backcolor => string.IsNullOrEmpty(Item.Backcolor) ? Color.Default : Color.FromHex(Item.Backcolor);

        public Color Forecolor => string.IsNullOrEmpty(Item.Forecolor) ? Color.Default : Color.FromHex(Item.Forecolor);

        public int ItemCount { get; set; }

        public int QuantitySum { get; set; }

        public bool HasItems => ItemCount > 0;

        /// <summary>
        /// Lines, then quantity; for example "2 / 7".
        /// </summary>
        public string ItemCountString => ItemCount + " / " + QuantitySum;

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
