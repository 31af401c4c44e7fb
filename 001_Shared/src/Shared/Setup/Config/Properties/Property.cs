namespace Shared.Setup.Config.Properties
{
    /// <summary>
    /// A named value of the user or of the user's configuration.
    /// </summary>
    public class Property
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
