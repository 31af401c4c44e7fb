namespace Shared.ViewCellModels.Totals
{
    /// <summary>
    /// One total of a block, general or group: its label and filled value.
    /// </summary>
    public class TotalEntryViewCellModel : TotalViewCellModel
    {
        public TotalEntryViewCellModel(string label, string value)
        {
            Label = label;
            Value = value;
        }

        public string Label { get; }
        public string Value { get; }
    }
}
