namespace Shared.Ordering.Filters
{
    /// <summary>
    /// One check-in filter: the items whose CheckInFilter equals Abbrev, or all items for "*".
    /// </summary>
    public class CheckInFilterItem
    {
        public string Abbrev { get; set; }
    }
}
