/*
 * Wraps a list of browse filters that starts empty instead of null.
 */
using System.Collections.Generic;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Newtonsoft.Json;

namespace Shared.WebApi.Objects
	{
	public class ItemBrowseFilters
		{
		public List<ItemBrowseFilter> Collection { get; set; } = new List<ItemBrowseFilter>();
		}
	}
