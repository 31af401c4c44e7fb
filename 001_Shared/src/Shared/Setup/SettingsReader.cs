/*
 * Reads typed values from the activation configuration's key/value properties. Every public
 * property goes through get, which takes the first property whose key matches and returns its
 * text. getBool, getInt and getColor convert that text, and OfflineMode parses it as an enum.
 * Nothing is cached, so each read searches the list again and sees any change made to the settings
 * object.
 */
using System;
using System.Linq;
using IxvoNix.DTO.Enums;
using Shared.Converters;
using Shared.ServiceInterfaces;
using Xamarin.Forms;

namespace Shared.Setup
{
    /// <summary>
    /// Typed reads of the configuration properties the service gave at activation. Keys match in
    /// any letter case; a missing value gives null, false or 0.
    /// </summary>
    public class SettingsReader
    {
        private Settings settings;

        public SettingsReader(Settings settings)
        {
            this.settings = settings;
        }

        private string get(string key)
        {
            // When keys repeat in any letter case, the first in list order wins, and ?.Value gives
            // null when none matches.
            return settings.Configuration?.Properties.FirstOrDefault(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase))?.Value;
        }

        private bool getBool(string key)
        {
            return get(key).ToBool();
        }

        private int getInt(string key)
        {
            // TryParse leaves value at 0 when the text is null, empty or not a whole number; for
            // example, "12.5" or "abc" both give 0.
            int.TryParse(get(key), out int value);
            return value;
        }

        private Color? getColor(string key)
        {
            string value = get(key);
            // Empty or missing text gives null, meaning no color is configured; any other text
            // goes to Color.FromHex.
            if (string.IsNullOrEmpty(value))
                return null;
            return Color.FromHex(value);
        }

        public string ClientName => get("ClientName");
        public string HomeScreen => get("HomeScreen");
        public string SendMethod => get("SendMethod");
        public string OfflineURL => get("OfflineURL");
        public string CameraSound => get("CameraSound");
        public string RescanSound => get("RescanSound");
        public string ComponentText => get("ComponentText");
        public string PrebookText => get("PrebookText");
        public string HistoryText => get("HistoryText");

        /// <summary>
        /// The logo file in the data folder, named by the ClientLogo value.
        /// </summary>
        public string ClientLogo => DependencyService.Get<IFileSystem>().Path + "/" + get("ClientLogo");

        public OfflineModes OfflineMode
        {
            get
            {
                // On a missing or unknown name, TryParse leaves mode at the enum's zero value, and
                // the true flag lets the name match in any letter case.
                Enum.TryParse(get("OfflineMode"), true, out OfflineModes mode);
                return mode;
            }
        }

        public bool AllowLinkActions => getBool("AllowLinkActions");
        public bool EnableSlideoutHistory => getBool("EnableSlideoutHistory");
        public bool VersionCheckEnabled => getBool("VersionCheckEnabled");
        public bool OfflineDebugLog => getBool("OfflineDebugLog");
        /// <summary>
        /// Unlike the other flags, this keeps a missing key distinct: it gives null when the key is
        /// absent, else the converted value.
        /// </summary>
        public bool? OfflineStopPostSend => get("OfflineStopPostSend") == null ? (bool?)null : getBool("OfflineStopPostSend");

        public int OfflinePullFrequencyMinutes => getInt("OfflinePullFrequencyMinutes");
        public int OfflineOldAgeMinutes => getInt("OfflineOldAgeMinutes");

        public Color? BackcolorDark => getColor("BackcolorDark");
        public Color? BackcolorLight => getColor("BackcolorLight");
        public Color? InputSelectedBackground => getColor("InputSelectedBackground");
        public Color? FontcolorDark => getColor("FontcolorDark");
        public Color? FontcolorLight => getColor("FontcolorLight");
        public Color? UOM1Color => getColor("UOM1Color");
        public Color? UOM2Color => getColor("UOM2Color");
        public Color? UOM3Color => getColor("UOM3Color");
        public Color? ComponentBackcolor => getColor("ComponentBackcolor");
        public Color? ComponentForecolor => getColor("ComponentForecolor");
        public Color? PrebookBackcolor => getColor("PrebookBackcolor");
        public Color? PrebookForecolor => getColor("PrebookForecolor");
        public Color? HistoryBackcolor => getColor("HistoryBackcolor");
        public Color? HistoryForecolor => getColor("HistoryForecolor");
    }
}
