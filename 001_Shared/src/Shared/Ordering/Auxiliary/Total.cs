namespace Shared.Ordering.Auxiliary
{
    /// <summary>
    /// A totals line: Label and Value are templates, DisplayLabel and DisplayValue their filled
    /// text.
    /// </summary>
    public class Total
    {
        public string Section { get; set; }
        public string Label { get; set; }
        public string Value { get; set; }
        public bool HideIfNoSRP { get; set; }
        public string DisplayLabel { get; set; }
        public string DisplayValue { get; set; }
    }
}
