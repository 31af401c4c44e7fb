/*
 * Adds to the dashboard page class a nested delegate type describing a callback that takes an
 * architect, a header and a flag.
 */
using Shared.Helpers;
using Xamarin.Forms;
using Shared.ViewModels;
using Shared.Ordering.Headers;
using Shared.Controls;
using Shared.Controls.Pages;
using Shared.Ordering.Headers.Architects;
using Shared.Ordering.Headers.Base;

namespace Shared.Views.Dashboards
{
    public partial class ActiveDashboardViewV2 : ELRANEXContentPage
    {
        /// <summary>
        /// It is nested, so outside code names it ActiveDashboardViewV2.OnHeaderSelectedHandler,
        /// and its void return means handlers pass nothing back.
        /// </summary>
        public delegate void OnHeaderSelectedHandler(HeaderArchitect architect, Header selected, bool startNew);
    }
}
