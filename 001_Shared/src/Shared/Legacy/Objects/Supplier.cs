namespace Shared.Legacy.Objects
{
    /// <summary>
    /// The supplier a device is activated for.
    /// </summary>
    public class Supplier
    {
        public string ServiceUrl { get; set; }
    }
}
