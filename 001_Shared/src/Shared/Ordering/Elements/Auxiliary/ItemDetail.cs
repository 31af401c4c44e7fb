using System.Collections.Generic;
using Shared.Controls.Buttons;

namespace Shared.Ordering.Elements.Auxiliary
{
    /// <summary>
    /// What the service tells of an item: its number, description, codes and search keys, its
    /// prices and costs per unit, the high quantity that asks for confirmation, a substitute
    /// number when the item is replaced, the sound to play when it is found, and its tile actions;
    /// for totals its group, unit weight and savings, and for a check-in or receiving its filter
    /// and the quantity shipped.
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
        public double HighQty { get; set; }
        public string Substitute { get; set; }
        public string Audio { get; set; }
        public string TotalGroupId { get; set; }
        public string TotalGroupDescription { get; set; }
        public float Weight { get; set; }
        public float Savings { get; set; }
        public string CheckInFilter { get; set; }
        public double Shipped { get; set; }
        public bool AllowTagPrint { get; set; }
        public bool AllowReceiptPrint { get; set; }
        public List<Option> OptionList { get; set; } = new List<Option>();
        public List<TileActionViewModel> TileActions { get; set; } = new List<TileActionViewModel>();

        public bool HasSubstitute => !string.IsNullOrEmpty(Substitute);
    }
}
