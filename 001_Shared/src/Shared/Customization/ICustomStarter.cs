namespace Shared.Customization
{
    /// <summary>
    /// A deployment's own way to open an order, handed out by ICustomizer.
    /// </summary>
    public interface ICustomStarter
    {
        void Start(bool onCreation = false);
    }
}
