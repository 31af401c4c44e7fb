namespace Shared.Ordering.Auxiliary
{
    /// <summary>
    /// A customer group, as the service sends it.
    /// </summary>
    public class Group
    {
    }
}
