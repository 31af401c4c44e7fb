/*
 * Declares what one edition supplies to the shared app: feature flags, display texts, a supplier
 * code, separate keys for Android, iOS and UWP, the help and service addresses, and logo image
 * sources.
 */
using Xamarin.Forms;

namespace Shared
{
    /// <summary>
    /// The edition's branding: names, texts, keys, the service address, colours and logos.
    /// </summary>
    public interface IBrand
    {
        bool AllowIOSPrinting { get; }
        string ClientName { get; }
        string CustomSplashText { get; }
        string SupplierCode { get; }
        bool HasTapToStartText { get; }
        string TapHereToStartText { get; }
        string AppCenterKeyAndroid { get; }
        string AppCenterKeyIOS { get; }
        string AppCenterKeyUWP { get; }
        string DefaultHelpURL { get; }
        string ServiceURL { get; }
        bool UseProcedureBackgroundColors { get; }
        bool UseProcedureLogo { get; }

        void ApplyResources();
        /// <summary>
        /// These return Xamarin.Forms ImageSource values, so a page can set them on an Image
        /// directly.
        /// </summary>
        ImageSource GetLogo();
        ImageSource GetTapToStartLogo();
    }
}
