using System.Linq;
using System.Text;
using Shared.Ordering.Headers;

namespace Shared.Helpers.Printing
{
    /// <summary>
    /// A receipt layout in the printer's language: Header once ({customer}, {customernumber},
    /// {order}, {confirmation}, {date}), Line for each item that may print on a receipt (the
    /// tokens of LabelFormat), and Footer once ({items}, {totalsrp}, {totalcost}).
    /// </summary>
    public class ReceiptFormat
    {
        public string Name { get; set; }
        public string Header { get; set; }
        public string Line { get; set; }
        public string Footer { get; set; }

        /// <summary>
        /// The receipt is built from the order alone; the dashboard's call passes null as context.
        /// </summary>
        public string Construct(Order order, object context = null)
        {
            var customer = order.Customers.FirstOrDefault();
            var items = order.All().Where(x => new PrintHelper(x).CanPrintOnReceipt()).ToList();
            var line = new LabelFormat { Template = Line };

            StringBuilder text = new StringBuilder();
            text.Append((Header ?? "")
                .Replace("{customer}", customer?.Name ?? "")
                .Replace("{customernumber}", customer?.Number ?? "")
                .Replace("{order}", order.HumanRedableId)
                .Replace("{confirmation}", order.ConfirmationNumber ?? "")
                .Replace("{date}", System.DateTime.Now.ToString("MM/dd/yy hh:mm tt")));

            foreach (var item in items)
                text.Append(line.Construct(item));

            text.Append((Footer ?? "")
                .Replace("{items}", items.Count.ToString())
                .Replace("{totalsrp}", items.Sum(x => x.Pricing.SRP).ToString("F2"))
                .Replace("{totalcost}", items.Sum(x => x.Pricing.Cost).ToString("F2")));

            return text.ToString();
        }
    }
}
