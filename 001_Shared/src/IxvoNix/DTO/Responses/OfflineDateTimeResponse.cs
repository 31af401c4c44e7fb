using System;
using IxvoNix.DTO.Responses.Base;

namespace IxvoNix.DTO.Responses
{
    /// <summary>
    /// When the service last built the user's offline data; null when it never did.
    /// </summary>
    public class OfflineDateTimeResponse : Response
    {
        public DateTime? DataDateTime { get; set; }
    }
}
