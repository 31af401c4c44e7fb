namespace Shared.Ordering.Auxiliary
{
    /// <summary>
    /// An alert the service raised while checking an order.
    /// </summary>
    public class Alert
    {
        public string AlertID { get; set; }
        public string Type { get; set; }
        public string Message { get; set; }
        public bool Active { get; set; }
        public bool Bypassed { get; set; }
        public bool AttentionRequired { get; set; }
        public bool IsMessage { get; set; }
    }
}
