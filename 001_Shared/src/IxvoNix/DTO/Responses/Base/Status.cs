namespace IxvoNix.DTO.Responses.Base
{
    /// <summary>
    /// Error is 0, so an empty reply reads as a failure.
    /// </summary>
    public enum Status
    {
        Error = 0,
        Success = 1
    }
}
