using Shared.ViewCellModels.Dashboards;
using Xamarin.Forms;

namespace Shared.Controls.Buttons
{
    /// <summary>
    /// A dashboard tile drawn as its parameters say (Display "custom"): margin, padding, border,
    /// colours, font and text alignment.
    /// </summary>
    public class CustomDashboardButton : DashboardButton
    {
        public CustomDashboardButton(DashboardViewCellModel model)
        {
            BindingContext = model;
            var visual = model.Item.DashboardParameters;
            var text = new Label
            {
                Text = string.IsNullOrEmpty(visual.Text) ? model.Item.Text : visual.Text,
                TextColor = visual.GetFontColor(),
                FontSize = visual.FontSize,
                FontAttributes = visual.GetFontAttributes(),
                HorizontalTextAlignment = visual.GetHorizontalTextAlign(),
                VerticalTextAlignment = visual.GetVerticalTextAlign(),
            };
            var frame = new Frame
            {
                Content = text,
                Margin = visual.GetMargin(),
                Padding = visual.GetPadding(),
                BackgroundColor = visual.GetBackColor(),
                BorderColor = visual.GetBorderColor(),
                CornerRadius = (float)visual.CornerRadius,
                HasShadow = false,
            };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Run();
            frame.GestureRecognizers.Add(tap);

            // The custom frame replaces the plain button; the count stays on top.
            Children.RemoveAt(0);
            Children.Insert(0, frame);
        }
    }
}
