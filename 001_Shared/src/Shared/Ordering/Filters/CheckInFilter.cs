using System.Collections.Generic;

namespace Shared.Ordering.Filters
{
    /// <summary>
    /// One level of check-in filters, as ItemBrowseFilters holds the browse filters.
    /// </summary>
    public class CheckInFilter
    {
        public List<CheckInFilterItem> Collection { get; set; } = new List<CheckInFilterItem>();
    }
}
