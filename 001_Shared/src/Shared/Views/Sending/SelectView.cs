using System.Collections.Generic;
using Shared.Controls.Pages;
using Shared.Controls.Panels;
using Shared.Ordering.Headers;
using Shared.Ordering.Headers.Base;
using Xamarin.Forms;

namespace Shared.Views.Sending
{
    /// <summary>
    /// Picks which of the unsent headers to send; selected is chosen to begin with. So far it shows
    /// only how many are unsent: the list and the send come with sending.
    /// </summary>
    public class SelectView : ELRANEXContentPage
    {
        public SelectView(List<Header> headers, Order selected)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            Content = new HeaderPanel { TopLine = "SEND", BottomLine = headers.Count + " UNSENT" };
        }
    }
}
