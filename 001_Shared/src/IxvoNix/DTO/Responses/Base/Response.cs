namespace IxvoNix.DTO.Responses.Base
{
    /// <summary>
    /// The envelope of every service reply: a failed request has Status Error and a Message.
    /// </summary>
    public class Response
    {
        public Status Status { get; set; }
        public string Message { get; set; }
    }
}
