namespace IxvoNix.DTO.Enums
{
    /// <summary>
    /// Whether a user may, or must, work from the downloaded offline data.
    /// </summary>
    public enum OfflineModes
    {
        Never,
        Allowed,
        Always
    }
}
