/*
 * Holds one browse parameter as an id/value pair of text, built either empty or from a row
 * dictionary read by keys "id" and "value".
 */
using System.Collections.Generic;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Newtonsoft.Json;
using Shared.Converters;

namespace Shared.WebApi.Objects
	{
	public class ItemBrowseParameter
		{
		public ItemBrowseParameter()
			{
			}
		public ItemBrowseParameter(Dictionary<string, object> row)
			{
			Id = row.ToString("id");
			Value = row.ToString("value");
			}
		public string Id { get; set; }
		public string Value { get; set; }
		}
	}
