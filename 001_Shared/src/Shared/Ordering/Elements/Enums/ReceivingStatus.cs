namespace Shared.Ordering.Elements.Enums
{
    /// <summary>
    /// A received item's quantity against the quantity shipped.
    /// </summary>
    public enum ReceivingStatus
    {
        EXACT,
        UNDER,
        OVER
    }
}
