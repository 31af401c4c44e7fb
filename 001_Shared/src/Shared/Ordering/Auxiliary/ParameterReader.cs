using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Converters;
using Shared.Ordering.Enums;
using Xamarin.Forms;

namespace Shared.Ordering.Auxiliary
{
    /// <summary>
    /// Typed reads of an order's parameters. Keys match in any letter case and the first match
    /// wins; a missing parameter gives the empty value of its type.
    /// </summary>
    public class ParameterReader
    {
        private List<Parameter> parameters;

        public ParameterReader() : this(new List<Parameter>())
        {
        }

        public ParameterReader(List<Parameter> parameters)
        {
            this.parameters = parameters ?? new List<Parameter>();
        }

        private string get(string key)
        {
            return parameters.FirstOrDefault(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase))?.Value;
        }

        private bool getBool(string key)
        {
            return get(key).ToBool();
        }

        /// <summary>
        /// A missing or non-numeric delay gives 800 ms.
        /// </summary>
        private int getMillis(string key)
        {
            return getInt(key, 800);
        }

        private int getInt(string key, int fallback)
        {
            return int.TryParse(get(key), out int value) ? value : fallback;
        }

        public bool EnableStatTracking => getBool("EnableStatTracking");
        public bool UpdatableParams => getBool("UpdatableParams");
        public bool RefreshInitialItems => getBool("RefreshInitialItems");
        public bool EnableReceiptPrinting => getBool("EnableReceiptPrinting");
        public bool EnableLabelPrinting => getBool("EnableLabelPrinting");
        public bool HasCustomHeader => getBool("HasCustomHeader");
        public bool BrowseSearch => getBool("BrowseSearch");

        /// <summary>
        /// "1" opens the order screen with the camera showing.
        /// </summary>
        public bool CameraPopup => getBool("camera popup");

        /// <summary>
        /// Anything but a known header type reads as an order.
        /// </summary>
        public TypeOfHeader TypeOfHeader
        {
            get
            {
                Enum.TryParse(get("TypeOfHeader"), true, out TypeOfHeader type);
                return type;
            }
        }

        /// <summary>
        /// The comma-separated category ids of the initial item set.
        /// </summary>
        public string[] InitialItemsFilter
        {
            get
            {
                return (get("InitialItemsFilter") ?? "").Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
            }
        }

        public string LabelOrderMeta => get("LabelOrderMeta");
        public string CameraSound => get("CameraSound");
        public string RescanSound => get("RescanSound");
        public string Dash3BarOptions => get("Dash3BarOptions");
        public string BottomCarouselTitle => get("BottomCarouselTitle");
        public string DashHeader => get("DashHeader");
        public string InitialItemsAction => get("InitialItemsAction");
        public string DashCartAction => get("DashCartAction");
        public string DashCartParameters => get("DashCartParameters");
        public string FTNIUsername => get("FTNIUsername");
        public string FTNIPassword => get("FTNIPassword");
        public string FTNIUrl => get("FTNIUrl");

        public int PrintingDelayMillis => getMillis("PrintingDelayMillis");
        public int PrintingReceiptDelayMillis => getMillis("PrintingReceiptDelayMillis");

        /// <summary>
        /// The camera takes reads of 6 characters or more, each at its first read, and drops a
        /// repeat of its last result for 3 seconds, unless the parameters say otherwise.
        /// </summary>
        public int ScanMinimumLength => getInt("ScanMinimumLength", 6);
        public int ScanReadRedundancy => getInt("ScanReadRedundancy", 1);
        public int ScanDuplicateRejectionMillis => getInt("ScanDuplicateRejectionMillis", 3000);

        /// <summary>
        /// A hex colour; a missing value gives Color.Default.
        /// </summary>
        public Color DashboardBackcolor
        {
            get
            {
                string value = get("DashboardBackcolor");
                return string.IsNullOrEmpty(value) ? Color.Default : Color.FromHex(value);
            }
        }
    }
}
