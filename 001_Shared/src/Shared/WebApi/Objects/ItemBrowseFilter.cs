/*
 * Holds one browse filter, built either empty or from a row dictionary. HotAction is read through
 * the integer converter; every other field stays text.
 */
using System.Collections.Generic;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Newtonsoft.Json;
using Shared.Converters;

namespace Shared.WebApi.Objects
	{
	public class ItemBrowseFilter
		{
		public ItemBrowseFilter()
			{
			}
		public ItemBrowseFilter(Dictionary<string, object> row)
			{
			ParentId = row.ToString("parentid");
			Id = row.ToString("id");
			Description = row.ToString("description");
			Field = row.ToString("field");
			HotAction = row.ToInt32("hotaction");
			CompareType = row.ToString("comparetype");
			}
		public string ParentId { get; set; }
		public string Id { get; set; }
		public string Description { get; set; }
		public int HotAction { get; set; }
		public string Field { get; set; }
		public string CompareType { get; set; }
		}
	}
