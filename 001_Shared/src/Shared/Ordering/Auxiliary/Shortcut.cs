namespace Shared.Ordering.Auxiliary
{
    /// <summary>
    /// A shortcut button of an order, as the service sends it: its label and the item number or
    /// UPC it adds. A shortcut without a label is not shown.
    /// </summary>
    public class Shortcut
    {
        public string Label { get; set; }
        public string Value { get; set; }

        public bool IsVisible => !string.IsNullOrEmpty(Label);
    }
}
