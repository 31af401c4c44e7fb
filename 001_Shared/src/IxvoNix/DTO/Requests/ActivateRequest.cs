namespace IxvoNix.DTO.Requests
{
    /// <summary>
    /// Activates a device for a supplier's user.
    /// </summary>
    public class ActivateRequest
    {
        public string SupplierCode { get; set; }
        public string UserId { get; set; }
        public string DeviceId { get; set; }
        public string Version { get; set; }
    }
}
