/*
 * An icon button built from an Image bound to the control's own ForeImage property. A tap gesture
 * runs Command with a null parameter, but only when Command is set and CanExecute(null) returns
 * true.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Shared.Controls.Buttons
{
    /// <summary>
    /// A round icon button; a tap runs Command.
    /// </summary>
    public class CircleButton : ContentView
    {
        public static readonly BindableProperty ForeImageProperty = BindableProperty.Create(nameof(ForeImage), typeof(ImageSource), typeof(CircleButton));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CircleButton));

        public ImageSource ForeImage { get { return (ImageSource)GetValue(ForeImageProperty); } set { SetValue(ForeImageProperty, value); } }
        public ICommand Command { get { return (ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); } }

        public CircleButton()
        {
            Image image = new Image();
            // The binding's source is the control itself, so the image follows ForeImage whatever
            // the binding context is.
            image.SetBinding(Image.SourceProperty, new Binding(nameof(ForeImage), source: this));
            Content = image;

            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // Comparing with true makes a null Command count as not executable.
                if (Command?.CanExecute(null) == true)
                    Command.Execute(null);
            };
            GestureRecognizers.Add(tap);
        }
    }
}
