/*
 * Parses a link URI into its last path segment and a dictionary of query parameters, then uses
 * three order-type parameters either to find a matching open header or to have a HeaderCreator
 * build one. The constructor fills Query once, and Type, Value and FindOrCreateAssociatedHeader
 * all read from it. Header stays null until FindOrCreateAssociatedHeader has run. Clone parses the
 * same Uri again and carries over the current Header.
 */
using Shared.Ordering.Creators;
using Shared.Ordering.Containers;
using Shared.Ordering.Headers.Base;
using Shared.Setup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Shared.AppLinking
{
    public class AppLinkProperties
    {
        public Header Header { get; set; }

        public Uri Uri { get; set; }

        public string Type
        {
            get
            {
                // For a path "/link/order" the segments are "/", "link/" and "order", so Type is
                // "order"; a trailing slash would give "order/".
                return Uri.Segments.LastOrDefault();
            }
        }

        public string Value
        {
            get
            {
                // With no "value" key, TryGetValue leaves value null, so Value returns null.
                Query.TryGetValue("value", out string value);
                return value;
            }
        }

        /// <summary>
        /// Values come from Uri.Query, which is still escaped; nothing here URL-decodes them.
        /// </summary>
        public Dictionary<string, string> Query = new Dictionary<string, string>();

        public AppLinkProperties(Uri uri)
        {
            Uri = uri;

            if (!string.IsNullOrEmpty(uri.Query))
            {
                // For example, "?a=1&b" gives a → "1" and b → ""; a repeated key keeps its last value.
                var pairs = uri.Query.Replace("?", "").Split('&');

                foreach (string pair in pairs)
                {
                    // For "a=b=c" the key is "a" and the value is "b"; the rest after the second
                    // '=' is dropped.
                    var kvp = pair.Split('=');
                    string key = kvp[0];
                    string value = kvp.Length > 1 ? kvp[1] : string.Empty;
                    Query[key] = value;
                }
            }
        }

        public async Task FindOrCreateAssociatedHeader()
        {
            // A missing key leaves its orderTypeN null, and that null is passed on to HasTypeLike
            // and the creator.
            Query.TryGetValue("ordertype1", out string orderType1);
            Query.TryGetValue("ordertype2", out string orderType2);
            Query.TryGetValue("ordertype3", out string orderType3);
            // The first matching header in HeaderContainer.All order wins.
            Header = HeaderContainer.All.FirstOrDefault(x => x.Deleted == false && x.Sent == false && x.HasTypeLike(0, orderType1)
                                                        && x.HasTypeLike(1, orderType2) && x.HasTypeLike(2, orderType3));

            if (Header == null)
            {
                var creator = new HeaderCreator(null, Settings.Instance, null, null);
                // The types go in positions 0, 1 and 2, the same indexes the search above checks.
                Header = await creator.AutomateCreation(Settings.Instance, new string[] { orderType1, orderType2, orderType3 });
            }
        }

        public AppLinkProperties Clone()
        {
            return new AppLinkProperties(Uri)
            {
                Header = Header
            };
        }
    }
}
