/*
 * Shows a PDF fetched from a URL. The page starts with a loading label. On first appearance the
 * whole file is downloaded into memory and handed to the PDF viewer, and the label is hidden. A
 * download that throws HttpRequestException leaves the label showing an error instead.
 */
using System.IO;
using System.Net.Http;
using Shared.Commands;
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.Controls.Panels;
using Syncfusion.SfPdfViewer.XForms;
using Xamarin.Forms;

namespace Shared.Views.Web
{
    /// <summary>
    /// A PDF from the web: downloaded when the page opens and shown in the PDF viewer; a failed
    /// download says so. BACK returns.
    /// </summary>
    public class WebPDFView : ELRANEXContentPage
    {
        private readonly string url;
        private readonly SfPdfViewer viewer = new SfPdfViewer();
        private readonly Label status = new Label { Text = "loading...", Margin = new Thickness(12) };

        public WebPDFView(string url)
        {
            this.url = url;
            NavigationPage.SetHasNavigationBar(this, false);
            BackCommand = new TapCommand(() => Navigation.PopAsync(false), tapThresholdMillis: 1000);

            Content = new Grid
            {
                RowSpacing = 0,
                RowDefinitions = { new RowDefinition { Height = 50 }, new RowDefinition { Height = GridLength.Auto }, new RowDefinition(), new RowDefinition { Height = 60 } },
                Children =
                {
                    new HeaderPanel { TopLine = "DOCUMENT", BottomLine = Path.GetFileName(url) },
                    { status, 0, 1 },
                    { viewer, 0, 2 },
                    { new BackButton { Command = BackCommand }, 0, 3 },
                },
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Once a stream is set, later appearances, such as returning from another page, do not
            // download again. After a failure the stream stays null, so the next appearance tries
            // again.
            if (viewer.InputFileStream != null)
                return;

            try
            {
                // The full file is read into a byte array before it is shown, so the whole
                // document is held in memory.
                using (var http = new HttpClient())
                    viewer.InputFileStream = new MemoryStream(await http.GetByteArrayAsync(url));
                status.IsVisible = false;
            }
            catch (HttpRequestException)
            {
                status.Text = "The document could not be loaded.";
            }
        }
    }
}
