/*
 * Lists totals through BindableLayout. The stack's ItemsSource binds to Lines on the inherited
 * binding context. The template makes one horizontal row per element, reading DisplayLabel and
 * DisplayValue from that element. Colours bind with source: this, so they come from the panel
 * rather than from each line.
 */
using Xamarin.Forms;

namespace Shared.Controls.Panels
{
    /// <summary>
    /// The totals strip under a list, in the page's colours: one line per total of its binding
    /// context's Lines (a TotalAccessor), label on the left and value on the right.
    /// </summary>
    public class TotalPanel : ContentView
    {
        public static readonly BindableProperty BackColorProperty = BindableProperty.Create(nameof(BackColor), typeof(Color), typeof(TotalPanel), Color.Default);
        /// <summary>
        /// White by default, so text shows against a dark BackColor without setting FontColor.
        /// </summary>
        public static readonly BindableProperty FontColorProperty = BindableProperty.Create(nameof(FontColor), typeof(Color), typeof(TotalPanel), Color.White);

        public Color BackColor { get { return (Color)GetValue(BackColorProperty); } set { SetValue(BackColorProperty, value); } }
        public Color FontColor { get { return (Color)GetValue(FontColorProperty); } set { SetValue(FontColorProperty, value); } }

        public TotalPanel()
        {
            SetBinding(BackgroundColorProperty, new Binding(nameof(BackColor), source: this));

            StackLayout lines = new StackLayout { Spacing = 0, Padding = new Thickness(6, 3) };
            // A binding given only by path resolves against the panel's BindingContext, so the
            // rows follow whatever context the panel receives.
            lines.SetBinding(BindableLayout.ItemsSourceProperty, "Lines");
            BindableLayout.SetItemTemplate(lines, new DataTemplate(() =>
            {
                Label label = new Label { FontSize = 12 };
                label.SetBinding(Label.TextProperty, "DisplayLabel");
                label.SetBinding(Label.TextColorProperty, new Binding(nameof(FontColor), source: this));
                // EndAndExpand takes the row's remaining width and pushes the value to the right
                // edge.
                Label value = new Label { FontSize = 12, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.EndAndExpand };
                value.SetBinding(Label.TextProperty, "DisplayValue");
                value.SetBinding(Label.TextColorProperty, new Binding(nameof(FontColor), source: this));
                return new StackLayout { Orientation = StackOrientation.Horizontal, Children = { label, value } };
            }));
            Content = lines;
        }
    }
}
