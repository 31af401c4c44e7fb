/*
 * Response bundling order parameters, totals, startups, shortcuts, dashboard items, filters and
 * sorts, each initialised empty. Four lists are mapped to different JSON names.
 */
using IxvoNix.DTO.Responses.Base;
using Newtonsoft.Json;
using Shared.Ordering.Auxiliary;
using Shared.WebApi.Objects;
using System.Collections.Generic;
using Shared.Dashboard;

namespace IxvoNix.DTO.Responses
{
    public class OrderParameterResponseRev : Response
    {
        /// <summary>
        /// In JSON this list is named "OrderParameters", and the next three follow the same pattern
        /// with "OrderTotals", "OrderStartups" and "OrderShortcuts". The properties without an
        /// attribute keep their own names.
        /// </summary>
        [JsonProperty(PropertyName = "OrderParameters")]
        public List<Parameter> Parameters { get; set; } = new List<Parameter>();

        [JsonProperty(PropertyName = "OrderTotals")]
        public List<Total> Totals { get; set; } = new List<Total>();

        [JsonProperty(PropertyName = "OrderStartups")]
        public List<Startup> Startups { get; set; } = new List<Startup>();

        [JsonProperty(PropertyName = "OrderShortcuts")]
        public List<Shortcut> Shortcuts { get; set; } = new List<Shortcut>();

        public List<DashboardItem> DashboardItems { get; set; } = new List<DashboardItem>();

        public ItemBrowseFilters Filters { get; set; } = new ItemBrowseFilters();
        public ItemBrowseSorts Sorts { get; set; } = new ItemBrowseSorts();

    }
}
