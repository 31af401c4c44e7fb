namespace Shared.Enums
{
    /// <summary>
    /// The state a send or other long action reports.
    /// </summary>
    public enum Status
    {
        None,
        Failed,
        Warning,
        Success
    }
}
