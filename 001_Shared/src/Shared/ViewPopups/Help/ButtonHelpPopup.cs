/*
 * Shows the help page at url in a WebView inside a framed grid, with the url in small print above
 * it and a 50-high CLOSE button below that pops the popup without animation.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Shared.ViewPopups.Help
{
    /// <summary>
    /// A tile's html help: the page at url over the dashboard, with CLOSE.
    /// </summary>
    public class ButtonHelpPopup : PopupPage
    {
        public ButtonHelpPopup(string url)
        {
            var close = new Button { Text = "CLOSE" };
            close.Clicked += (s, e) => PopupNavigation.Instance.PopAsync(false);

            Content = new Frame
            {
                Margin = new Thickness(20),
                Padding = new Thickness(6),
                Content = new Grid
                {
                    RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition(), new RowDefinition { Height = 50 } },
                    Children =
                    {
                        new Label { Text = url, FontSize = 10 },
                        { new WebView { Source = url }, 0, 1 },
                        { close, 0, 2 },
                    },
                },
            };
        }
    }
}
