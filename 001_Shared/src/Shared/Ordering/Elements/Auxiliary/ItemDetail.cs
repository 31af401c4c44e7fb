using System.Collections.Generic;

namespace Shared.Ordering.Elements.Auxiliary
{
    /// <summary>
    /// What the service tells of an item: its number, description, codes, search keys,
    /// prices per unit of measure, printing permissions and options.
    /// </summary>
    public class ItemDetail
    {
        public string Number { get; set; }
        public string Description { get; set; }
        public string UPC1 { get; set; }
        public string UPC2 { get; set; }
        public string UPC3 { get; set; }
        public string UPC4 { get; set; }
        public string SearchKeys { get; set; }
        public string GroupColor { get; set; }
        public string GroupLink { get; set; }
        public float SRP1 { get; set; }
        public float SRP2 { get; set; }
        public float SRP3 { get; set; }
        public float Cost1 { get; set; }
        public float Cost2 { get; set; }
        public float Cost3 { get; set; }
        public bool AllowTagPrint { get; set; }
        public bool AllowReceiptPrint { get; set; }
        public List<Option> OptionList { get; set; } = new List<Option>();
    }
}
