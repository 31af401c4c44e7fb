namespace Shared.Ordering.Elements.Auxiliary
{
    /// <summary>
    /// An option of an item and the value the rep gave it. An option with an OptionParameter may
    /// override one of the item's prices.
    /// </summary>
    public class Option
    {
        public string Key { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
        public OptionParameter OptionParameter { get; set; }
    }

    /// <summary>
    /// OverrideCost 0, 1 or 2 makes the option's value replace SRP1, SRP2 or SRP3.
    /// </summary>
    public class OptionParameter
    {
        public int OverrideCost { get; set; } = -1;
    }
}
