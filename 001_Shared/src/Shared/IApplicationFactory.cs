namespace Shared
{
    /// <summary>
    /// Builds the app for a platform head, which hands it to LoadApplication.
    /// </summary>
    public interface IApplicationFactory
    {
        App Create();
    }
}
