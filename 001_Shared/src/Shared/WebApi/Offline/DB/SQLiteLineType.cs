namespace Shared.WebApi.Offline.DB
{
    /// <summary>
    /// What a line of an offline procedure does; UNKNOWN until the line is classified.
    /// </summary>
    public enum SQLiteLineType
    {
        UNKNOWN,
        PARAM,
        SET,
        IF,
        ENDIF,
        SELECT,
        COMMAND
    }
}
