namespace Shared.Ordering.Auxiliary
{
    /// <summary>
    /// A startup step of an order, as the service sends it.
    /// </summary>
    public class Startup
    {
    }
}
