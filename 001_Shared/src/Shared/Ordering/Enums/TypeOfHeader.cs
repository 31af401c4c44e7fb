namespace Shared.Ordering.Enums
{
    /// <summary>
    /// What kind of entry an order is, from its TypeOfHeader parameter.
    /// </summary>
    public enum TypeOfHeader
    {
        Order,
        Browse,
        CheckIn,
        Survey,
        Receiving,
        AR
    }
}
