// Stand-in for Syncfusion's SfPdfViewer (Syncfusion.SfPdfViewer.XForms): a plain view with no
// page rendering. It reads InputFileStream and shows the page count and one tappable label per
// link (URI action) found in the file; a tap raises HyperlinkClicked.
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Syncfusion.SfPdfViewer.XForms
{
    public enum PageViewMode
    {
        Continuous
    }

    public class HyperlinkClickedEventArgs : EventArgs
    {
        public HyperlinkClickedEventArgs(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }

        // Set by a handler that has dealt with the link itself.
        public bool Handled { get; set; }
    }

    public class SfPdfViewer : ContentView
    {
        public static readonly BindableProperty InputFileStreamProperty =
            BindableProperty.Create(nameof(InputFileStream), typeof(Stream), typeof(SfPdfViewer), null, propertyChanged: OnInputFileStreamChanged);

        public Stream InputFileStream
        {
            get { return (Stream)GetValue(InputFileStreamProperty); }
            set { SetValue(InputFileStreamProperty, value); }
        }

        public bool PreserveSignaturePadOrientation { get; set; }

        public bool BookmarkPaneVisible { get; set; }

        public PageViewMode PageViewMode { get; set; }

        public PageViewMode ViewMode { get; set; }

        public event EventHandler<HyperlinkClickedEventArgs> HyperlinkClicked;

        private static void OnInputFileStreamChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SfPdfViewer)bindable).Load((Stream)newValue);
        }

        private void Load(Stream stream)
        {
            if (stream == null)
            {
                Content = null;
                return;
            }

            var start = stream.CanSeek ? stream.Position : 0;
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            if (stream.CanSeek)
                stream.Position = start;

            // Latin-1 keeps one char per byte, so PDF keywords can be matched as text.
            var text = Encoding.GetEncoding("ISO-8859-1").GetString(bytes.ToArray());
            var pages = Regex.Matches(text, @"/Type\s*/Page(?![a-zA-Z])").Count;

            var layout = new StackLayout();
            layout.Children.Add(new Label { Text = $"PDF document, {pages} page(s)" });
            foreach (Match match in Regex.Matches(text, @"/URI\s*\(((?:\\.|[^\\)])*)\)"))
            {
                var uri = Regex.Replace(match.Groups[1].Value, @"\\(.)", "$1");
                var link = new Label { Text = uri, TextColor = Color.Blue };
                link.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OnHyperlinkClicked(uri)) });
                layout.Children.Add(link);
            }
            Content = layout;
        }

        // A link nobody handles is left alone: there is no browser to open it in.
        private void OnHyperlinkClicked(string uri)
        {
            HyperlinkClicked?.Invoke(this, new HyperlinkClickedEventArgs(uri));
        }
    }
}
