using Xamarin.Forms;

namespace Shared.Controls.Panels
{
    /// <summary>
    /// The totals strip under a list, in the page's colours. Its lines come with the totals model.
    /// </summary>
    public class TotalPanel : ContentView
    {
        public static readonly BindableProperty BackColorProperty = BindableProperty.Create(nameof(BackColor), typeof(Color), typeof(TotalPanel), Color.Default);
        public static readonly BindableProperty FontColorProperty = BindableProperty.Create(nameof(FontColor), typeof(Color), typeof(TotalPanel), Color.White);

        public Color BackColor { get { return (Color)GetValue(BackColorProperty); } set { SetValue(BackColorProperty, value); } }
        public Color FontColor { get { return (Color)GetValue(FontColorProperty); } set { SetValue(FontColorProperty, value); } }

        public TotalPanel()
        {
            SetBinding(BackgroundColorProperty, new Binding(nameof(BackColor), source: this));
        }
    }
}
