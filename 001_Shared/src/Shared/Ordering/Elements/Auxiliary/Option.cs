namespace Shared.Ordering.Elements.Auxiliary
{
    /// <summary>
    /// An option of an item (a value the rep may give with it). An OptionParameter with an
    /// OverrideCost of 0, 1 or 2 makes the value replace SRP1, SRP2 or SRP3 when printing.
    /// </summary>
    public class Option
    {
        public string Type { get; set; }
        public string Value { get; set; }
        public OptionParameter OptionParameter { get; set; }
    }

    public class OptionParameter
    {
        public int OverrideCost { get; set; } = -1;
    }
}
