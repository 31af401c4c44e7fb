/*
 * Supplies fixed branding settings for one client through IBrand: flags, display texts,
 * per-platform keys and a service address read from the environment. ApplyResources writes the
 * client name and four colours into the running application's resource dictionary, so
 * Application.Current must already exist when it is called. GetLogo loads an embedded image, while
 * GetTapToStartLogo supplies none.
 */
using System;
using Shared;
using Xamarin.Forms;

namespace ELRANEX4
{
    public class BrandEltetia : IBrand
    {
        public bool AllowIOSPrinting
        {
            get { return false; }
        }

        public string ClientName
        {
            get { return "ELTETIA"; }
        }
        public string CustomSplashText
        {
            get { return ""; }
        }
        public string SupplierCode
        {
            get { return "ELTETIA17"; }
        }
        public bool HasTapToStartText
        {
            get { return true; }
        }
        public string TapHereToStartText
        {
            get { return "TAP HERE TO START"; }
        }

        public string AppCenterKeyAndroid
        {

            get { return "APPCENTER_ANDROID_KEY_PLACEHOLDER"; }

        }

        public string AppCenterKeyIOS
        {
            get { return "APPCENTER_IOS_KEY_PLACEHOLDER"; }
        }

        public string AppCenterKeyUWP
        {
            get { return ""; }
        }

        public string DefaultHelpURL
        {
            get { return ""; }
        }

        /// <summary>
        /// The variable is read on every get, so a change to the environment shows on the next
        /// read, and an unset variable yields an empty string.
        /// </summary>
        public string ServiceURL
        {
            // The environment variable points a test or stand-in run at another service.
            get { return Environment.GetEnvironmentVariable("ELRANEX4_SERVICE_URL") ?? ""; }
        }

        public bool UseProcedureBackgroundColors
        {
            get { return true; }
        }

        public bool UseProcedureLogo
        {
            get { return true; }
        }

        public void ApplyResources()
        {
            Application.Current.Resources["clientName"] = ClientName;
            // FromHex accepts the six-digit form without a leading hash, and each assignment
            // replaces any value already stored under that key.
            Application.Current.Resources["colorBackgroundLight"] = Color.FromHex("ffffff");
            Application.Current.Resources["colorBackgroundDark"] = Color.FromHex("169d46");
            Application.Current.Resources["fontLight"] = Color.FromHex("ffffff");
            Application.Current.Resources["fontDark"] = Color.FromHex("000000");
        }

        public ImageSource GetLogo()
        {
            // The string must match the embedded resource's manifest name, which is the assembly's
            // root namespace followed by the folder path joined with dots.
            return ImageSource.FromResource("ELRANEX4.Resources.Images.logo.png");
        }

        public ImageSource GetTapToStartLogo()
        {
            return null;
        }
    }
}
