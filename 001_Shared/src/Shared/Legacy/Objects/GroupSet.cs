namespace Shared.Legacy.Objects
{
    /// <summary>
    /// Settings of a group list, as the service sends them.
    /// </summary>
    public class GroupSet
    {
    }
}
