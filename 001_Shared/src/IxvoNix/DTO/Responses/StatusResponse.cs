using IxvoNix.DTO.Responses.Base;

namespace IxvoNix.DTO.Responses
{
    /// <summary>
    /// The device's status at the service: Disabled by the supplier, or LocallySet when the
    /// supplier holds the device to its local settings.
    /// </summary>
    public class StatusResponse : Response
    {
        public bool LocallySet { get; set; }
        public bool Disabled { get; set; }
    }
}
