namespace Shared.Legacy.Objects
{
    /// <summary>
    /// Settings of a customer list, as the service sends them.
    /// </summary>
    public class CustomerSet
    {
    }
}
