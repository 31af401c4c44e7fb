namespace Shared.Legacy.Objects
{
    /// <summary>
    /// An order type as older requests carry it.
    /// </summary>
    public class OrderType
    {
    }
}
