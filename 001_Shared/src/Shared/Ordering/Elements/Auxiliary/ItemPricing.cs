namespace Shared.Ordering.Elements.Auxiliary
{
    /// <summary>
    /// An item's extended SRP and cost.
    /// </summary>
    public class ItemPricing
    {
        public float SRP { get; set; }
        public float Cost { get; set; }
    }
}
