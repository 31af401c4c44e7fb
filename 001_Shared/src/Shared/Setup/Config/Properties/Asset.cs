namespace Shared.Setup.Config.Properties
{
    /// <summary>
    /// A file the configuration names: Value is its url, FileName where it is kept.
    /// </summary>
    public class Asset
    {
        public string Value { get; set; }
        public string FileName { get; set; }
    }
}
