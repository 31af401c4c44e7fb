/*
 * Builds the slideout entries for switching offline mode. It offers the opposite of the current
 * IsOffline state and follows that entry with a spacer.
 */
using System.Collections.Generic;
using IxvoNix.DTO.Enums;
using Shared.Controls.Panels;
using Shared.Setup;

namespace Shared.Helpers.Offline
{
    /// <summary>
    /// The slideout entries that switch offline mode, offered when the user may choose it.
    /// </summary>
    public class OfflineOptionHelper
    {
        /// <summary>
        /// These Action strings are what HamburgerMenuItem.ToString returns, so a SlideoutCommand
        /// handler can compare against them.
        /// </summary>
        public const string GoOffline = "go offline";
        public const string GoOnline = "go online";

        private Settings settings;

        public OfflineOptionHelper(Settings settings)
        {
            this.settings = settings;
        }

        public List<HamburgerMenuItem> GetHamburgerMenuItems()
        {
            return GetHamburgerMenuItems(settings);
        }

        public static List<HamburgerMenuItem> GetHamburgerMenuItems(Settings settings)
        {
            List<HamburgerMenuItem> items = new List<HamburgerMenuItem>();

            // Any mode other than Allowed yields an empty list, so neither the entry nor the
            // spacer appears.
            if (new SettingsReader(settings).OfflineMode == OfflineModes.Allowed)
            {
                if (settings.IsOffline)
                    items.Add(new HamburgerMenuItem("GO ONLINE", GoOnline));
                else
                    items.Add(new HamburgerMenuItem("GO OFFLINE", GoOffline));

                items.Add(new HamburgerMenuItem("", ""));
            }

            return items;
        }
    }
}
