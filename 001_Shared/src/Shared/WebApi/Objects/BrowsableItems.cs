/*
 * Groups item details with the browse parameters, filters and sorts that go with them, and looks
 * up parameter values by id. Lookups ignore case. A list of ids can be tried in order, with the
 * first non-empty value winning and integer forms falling back to 0.
 */
using System;
using System.Collections.Generic;
using Shared.Ordering.Elements;
using System.Linq;
using Shared.Ordering.Elements.Auxiliary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared.Ordering;

namespace Shared.WebApi.Objects
	{
	public class BrowsableItems
		{
		public List<ItemDetail> Items { get; set; } = new List<ItemDetail>();
		public ItemBrowseParameters Parameters { get; set; }
		public ItemBrowseFilters Filters { get; set; }
		public ItemBrowseSorts Sorts { get; set; }
		}
	public class BrowseRequestParameters
		{
		public string Text { get; set; }
		public List<string> Keywords { get; set; } = new List<string>();
		public JObject LookupFlags { get; set; }
		}
	public class ItemBrowseParameters
		{
		public List<ItemBrowseParameter> Collection { get; set; } = new List<ItemBrowseParameter>();
		/// <summary>
		/// Tries ids in the given order and stops at the first non-empty value; with ids ("a","b"),
		/// "a" missing and "b" = "5", the result is "5". If none match, the last lookup's result is
		/// returned (null when that id is absent), or "" when no ids are passed.
		/// </summary>
		public string GetPrioritizedParameterValue(params string[] ids)
			{
			string value = "";
			for (int i = 0; i < ids.Length; i++)
				{
				value = GetParameterValue(ids[i]);
				if (!string.IsNullOrEmpty(value))
					break;
				}
			return value;
			}
		/// <summary>
		/// Same search order as above, then parses the text; missing, empty or non-numeric text
		/// gives 0, so "12x" returns 0.
		/// </summary>
		public int GetPrioritizedParameterIntValue(params string[] ids)
			{
			string value = "";
			for (int i = 0; i < ids.Length; i++)
				{
				value = GetParameterValue(ids[i]);
				if (!string.IsNullOrEmpty(value))
					break;
				}
			int returned = 0;
			int.TryParse(value, out returned);
			return returned;
			}
		public string GetParameterValue(string id)
			{
			// Both sides are lowercased before comparing, so "Page" matches "page". When ids
			// repeat, the first entry in Collection wins.
			ItemBrowseParameter item = Collection.FirstOrDefault(x => x.Id.ToLower() == id.ToLower());
			if (item == null)
				return null;
			return item.Value;
			}
		public int GetParameterIntValue(string id)
			{
			string value = GetParameterValue(id);
			if (string.IsNullOrEmpty(value))
				return 0;
			int returned = 0;
			int.TryParse(value, out returned);
			return returned;
			}
		}
	}
