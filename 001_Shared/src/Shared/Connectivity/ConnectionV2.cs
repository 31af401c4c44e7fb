using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxvoNix.DTO.Responses;
using Shared.Setup;
using Shared.Views.Status;
using Shared.WebApi;
using Xamarin.Forms;

namespace Shared.Connectivity
{
    /// <summary>
    /// Judges whether the app can work: in offline mode the downloaded data serves, otherwise the
    /// service must answer. Subscribers hear of each judged state and of mode changes.
    /// </summary>
    public static class ConnectionV2
    {
        public class Assessment
        {
            public bool HasConnection { get; set; }
        }

        private static Settings settings;
        private static readonly List<Action<bool>> stateSubscribers = new List<Action<bool>>();
        private static readonly List<Action> modeSubscribers = new List<Action>();

        /// <summary>
        /// Set by the last Assess when the service's status reply changed the settings; the
        /// screen that follows from it is then already shown.
        /// </summary>
        public static bool SettingsUpdated { get; private set; }

        public static void Initialize(Settings settings)
        {
            ConnectionV2.settings = settings;
        }

        public static void Subscribe(Action<bool> onConnectionStateUpdated, Action onModeChanged)
        {
            stateSubscribers.Add(onConnectionStateUpdated);
            modeSubscribers.Add(onModeChanged);
        }

        /// <summary>
        /// allowOffline lets offline mode count as a connection; reportState passes the result to
        /// the subscribers; checkStatus acts on the device status the service replies with: a
        /// disabled device is stored as such and shown the disabled screen.
        /// </summary>
        public static async Task<Assessment> Assess(bool allowOffline, bool reportState, bool checkStatus)
        {
            settings = settings ?? Settings.Instance;
            SettingsUpdated = false;

            Assessment assessment = new Assessment();

            if (allowOffline && settings.IsOffline)
            {
                assessment.HasConnection = true;
            }
            else
            {
                StatusResponse status = await new WebApiPing(settings).CheckStatus(settings.User);
                assessment.HasConnection = status != null;

                if (checkStatus && status != null && (status.Disabled || status.LocallySet))
                {
                    settings.IsDisabled = true;
                    settings.Save();
                    SettingsUpdated = true;
                    Application.Current.MainPage = new StatusDisabledView();
                }
            }

            if (reportState)
            {
                foreach (Action<bool> subscriber in stateSubscribers)
                    subscriber(assessment.HasConnection);
            }

            return assessment;
        }

        /// <summary>
        /// Like Assess, and tells the user when there is no connection.
        /// </summary>
        public static async Task<bool> AssessAndAlert(bool allowOffline, bool reportState, bool checkStatus)
        {
            Assessment assessment = await Assess(allowOffline, reportState, checkStatus);

            if (!assessment.HasConnection && !SettingsUpdated)
            {
                await Application.Current.MainPage.DisplayAlert("No Connection", "The service cannot be reached. Please check your connection and try again.", "Okay");
            }

            return assessment.HasConnection;
        }

        public static void ReportModeChange()
        {
            foreach (Action subscriber in modeSubscribers)
                subscriber();
        }
    }
}
