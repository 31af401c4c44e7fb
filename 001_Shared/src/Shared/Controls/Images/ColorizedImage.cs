using Xamarin.Forms;

namespace Shared.Controls.Images
{
    /// <summary>
    /// An image tinted with Color by the platform renderer.
    /// </summary>
    public class ColorizedImage : Image
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(ColorizedImage), Color.Default);

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
    }
}
