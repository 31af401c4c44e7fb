using Xamarin.Forms;

namespace Shared.ViewCells.Dashboards
{
    /// <summary>
    /// A small card of the active-orders dashboard: the text of its DashboardTypeViewCellModel,
    /// highlighted while selected.
    /// </summary>
    public class DashboardCarouselViewCell : ContentView
    {
        public DashboardCarouselViewCell()
        {
            var label = new Label { FontSize = 12, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center, InputTransparent = true };
            label.SetBinding(Label.TextProperty, "Text");
            var frame = new Frame { Padding = new Thickness(6, 0), Margin = new Thickness(2), HasShadow = false, CornerRadius = 6, Content = label, InputTransparent = true };
            frame.SetBinding(VisualElement.BackgroundColorProperty, "Backcolor");
            Content = frame;
        }
    }
}
