using System.Collections.Generic;
using System.ComponentModel;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers;

namespace Shared.Ordering.Helpers
{
    /// <summary>
    /// Access to an order's totals: the filled "general" total lines that the total panels show,
    /// worked out again by Refresh as the items change.
    /// </summary>
    public class TotalAccessor : INotifyPropertyChanged
    {
        private Order order;

        public event PropertyChangedEventHandler PropertyChanged;

        public TotalAccessor(Order order)
        {
            this.order = order;
        }

        private List<Total> lines;

        /// <summary>
        /// The lines with text after the last Refresh (the first read refreshes); a total hidden
        /// by Apply is left out.
        /// </summary>
        public List<Total> Lines
        {
            get
            {
                if (lines == null)
                    Refresh();
                return lines;
            }
        }

        public void Refresh()
        {
            OrderTotalHelper helper = new OrderTotalHelper(order, "general");
            helper.Calculate();
            helper.Apply();

            lines = helper.Totals.FindAll(x => !string.IsNullOrEmpty(x.DisplayLabel) || !string.IsNullOrEmpty(x.DisplayValue));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Lines)));
        }
    }
}
