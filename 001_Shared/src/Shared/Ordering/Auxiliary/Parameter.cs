namespace Shared.Ordering.Auxiliary
{
    /// <summary>
    /// One order parameter; ParameterReader reads them by Key.
    /// </summary>
    public class Parameter
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
