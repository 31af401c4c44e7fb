namespace Shared.Ordering.Auxiliary
{
    /// <summary>
    /// An order type. OnlyOne allows a single open entry of the type per customer.
    /// </summary>
    public class Type
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
        public bool OnlyOne { get; set; }
    }
}
