// Stand-in for the Honeywell hardware scanner that the app starts (App.xaml.cs): none is attached.
namespace Shared.Scanners
{
    /// <summary>
    /// Stand-in for the Honeywell hardware scanner: no scanner is attached to this build, so
    /// Initialize finds none and no scans arrive from it.
    /// </summary>
    public class HoneywellScanner
    {
        public void Initialize()
        {
        }
    }
}
