using Xamarin.Forms;

namespace Shared.Controls.Buttons
{
    /// <summary>
    /// The navigation button that reads BACK, with the back arrow on the left.
    /// </summary>
    public class BackButton : NavigationButton
    {
        public BackButton()
        {
            Text = "BACK";
            ImageIcon = ImageSource.FromResource("Shared.Resources.Images.circle_back.png", typeof(BackButton).Assembly);
            IconAlignment = LayoutOptions.Start;
            ImagePadding = new Thickness(5);
            TextPadding = new Thickness(3, 0, 0, 0);
            HorizontalTextAlignment = TextAlignment.Start;
            SetDynamicResource(BackColorProperty, "colorBackgroundDark");
        }
    }
}
