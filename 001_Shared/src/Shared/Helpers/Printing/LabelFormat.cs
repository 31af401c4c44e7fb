using Shared.Ordering.Elements;

namespace Shared.Helpers.Printing
{
    /// <summary>
    /// A label layout in the printer's language. Template holds the printer commands with
    /// {number}, {description}, {upc}, {qty}, {uom}, {srp}, {cost}, {extsrp} and {extcost} where
    /// the item's values go.
    /// </summary>
    public class LabelFormat
    {
        public string Name { get; set; }
        public string Template { get; set; }

        public string Construct(Item item)
        {
            PrintHelper helper = new PrintHelper(item);

            return (Template ?? "")
                .Replace("{number}", item.Number)
                .Replace("{description}", item.Details?.Description ?? "")
                .Replace("{upc}", item.Details?.UPC1 ?? "")
                .Replace("{qty}", item.Qty.ToString())
                .Replace("{uom}", item.UOM.ToString())
                .Replace("{srp}", helper.CurrentSRP)
                .Replace("{cost}", helper.CurrentCost)
                .Replace("{extsrp}", helper.ExtendedSRP)
                .Replace("{extcost}", helper.ExtendedCost);
        }
    }
}
