using Shared.Helpers.Printing;
using Shared.Ordering.Elements;

namespace Shared.Setup.Config
{
    /// <summary>
    /// A label the printer prints for an item: Text is the printer's commands with the item's
    /// values in braces ({number}, {description}, {upc}, {srp}, {qty}).
    /// </summary>
    public class LabelFormat
    {
        public string Name { get; set; }
        public string Text { get; set; }

        public string Construct(Item item)
        {
            return (Text ?? "")
                .Replace("{number}", item.Number)
                .Replace("{description}", item.Details?.Description ?? "")
                .Replace("{upc}", item.Details?.UPC1 ?? "")
                .Replace("{srp}", new PrintHelper(item).CurrentSRP)
                .Replace("{qty}", item.Qty.ToString());
        }
    }
}
