namespace Shared.Ordering.Elements.Enums
{
    /// <summary>
    /// A checked-in item against its shipment: not shipped, shipped but not yet counted, or
    /// counted over, under or right on the shipped quantity.
    /// </summary>
    public enum CheckInStatus
    {
        OFFLIST,
        SHIPPED,
        OVER,
        UNDER,
        RIGHTON
    }
}
