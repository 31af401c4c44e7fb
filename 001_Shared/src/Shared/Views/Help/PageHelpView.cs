/*
 * Builds the help page for one topic: a header reading HELP over the topic, a body, and a BACK
 * button that pops the page. The body is a WebView on the brand's help URL with the topic appended
 * in lower case, or a plain message label when no help URL is set.
 */
using Shared.Commands;
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.Controls.Panels;
using Xamarin.Forms;

namespace Shared.Views.Help
{
    /// <summary>
    /// The help page of a screen (topic, e.g. "DASHBOARD"): the brand's help site opened at that
    /// topic, and BACK.
    /// </summary>
    public class PageHelpView : ELRANEXContentPage
    {
        public PageHelpView(string topic)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            BackCommand = new TapCommand(() => Navigation.PopAsync(false), tapThresholdMillis: 1000);

            string url = App.Brand.DefaultHelpURL;
            // Trailing slashes are trimmed before one is added, so a base "site/" with topic
            // "DASHBOARD" gives "site/dashboard" with no doubled slash.
            View body = string.IsNullOrEmpty(url)
                ? (View)new Label { Text = "No help site is set up for " + topic + ".", Margin = new Thickness(12) }
                : new WebView { Source = url.TrimEnd('/') + "/" + topic.ToLower() };

            Content = new Grid
            {
                RowSpacing = 0,
                RowDefinitions = { new RowDefinition { Height = 50 }, new RowDefinition(), new RowDefinition { Height = 60 } },
                Children =
                {
                    new HeaderPanel { TopLine = "HELP", BottomLine = topic },
                    { body, 0, 1 },
                    { new BackButton { Command = BackCommand }, 0, 2 },
                },
            };
        }
    }
}
