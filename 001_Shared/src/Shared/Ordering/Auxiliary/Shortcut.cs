namespace Shared.Ordering.Auxiliary
{
    /// <summary>
    /// A shortcut button of an order, as the service sends it.
    /// </summary>
    public class Shortcut
    {
    }
}
