namespace Shared.Data.Interfaces
{
    /// <summary>
    /// Writes one entity to the local database.
    /// </summary>
    public interface IDatabaseWriter
    {
        void Save(bool applyModifiedDateTime = true);
        void ForceSave();
        void Remove();
        void ReportSynced();
    }
}
