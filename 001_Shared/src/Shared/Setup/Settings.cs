/*
 * Holds the device's settings and persists them as settings.xml in the platform's data folder
 * through a FileSerializer. Instance loads the file lazily on first read and falls back to new
 * default settings when Load gives null; the setter replaces the shared instance. Save writes the
 * current object back, including its user, configuration, Bluetooth printer and offline data.
 */
using System;
using System.Collections.Generic;
using Shared.FileSystem;
using Shared.Helpers.Printing;
using Shared.Legacy.Objects;
using Shared.ServiceInterfaces;
using Shared.Setup.Config;
using Shared.WebApi.Offline.Assets;
using Xamarin.Forms;

namespace Shared.Setup
{
    /// <summary>
    /// The device's settings, kept in settings.xml. Instance is loaded on first use; a missing
    /// file gives new, not activated settings.
    /// </summary>
    public class Settings
    {
        public class Serializer : FileSerializer<Settings>
        {
            protected override string Path
            {
                get
                {
                    // The path is resolved on each access from the IFileSystem registered in
                    // DependencyService, so that service must be registered before loading or
                    // saving.
                    return DependencyService.Get<IFileSystem>().Path + "/settings.xml";
                }
            }
        }

        public class BluetoothSettings
        {
            public bool PrintOnDemand { get; set; }
            public string PrinterName { get; set; }
            public string PrinterAddress { get; set; }
            public LabelFormat LabelFormat { get; set; }
            public ReceiptFormat ReceiptFormat { get; set; }
        }

        public class OfflineSettings
        {
            public DateTime? PreviousDataDateTime { get; set; }
            /// <summary>The downloaded sets; a call's set names the procedure that answers it offline.</summary>
            public List<OfflineAssetSet> Sets { get; set; } = new List<OfflineAssetSet>();
        }

        private static Settings instance;
        public static Settings Instance
        {
            get
            {
                if (instance == null)
                {
                    // Load is tried only while instance is null; later reads reuse the same object
                    // until the setter replaces it.
                    instance = new Serializer().Load() ?? new Settings();
                }
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        public bool Activated { get; set; }
        public bool IsOffline { get; set; }
        public bool IsDisabled { get; set; }

        public Supplier Supplier { get; set; }
        public User User { get; set; } = new User();
        public UserConfiguration Configuration { get; set; } = new UserConfiguration();
        public BluetoothSettings Bluetooth { get; set; } = new BluetoothSettings();
        public OfflineSettings Offline { get; set; } = new OfflineSettings();

        public void Save()
        {
            // Each call builds a fresh Serializer and writes the whole object.
            new Serializer().Save(this);
        }
    }
}
