/*
 * Holds one field/value pair of text, built either empty or from a row dictionary read by
 * lowercase keys "field" and "value".
 */
using System.Collections.Generic;
using Shared.Converters;
using Shared.Ordering.Elements.Auxiliary;

namespace Shared.WebApi.Objects
	{
	public class ARHeader
		{
		public ARHeader()
			{
			}
		public ARHeader(Dictionary<string,object> row)
			{
			Field = row.ToString("field");
			Value = row.ToString("value");
			}
		public string Field { get; set; }
		public string Value { get; set; }
		}
	}
