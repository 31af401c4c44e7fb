/*
 * Builds a tappable tile out of bindable properties. The constructor creates an image and a label
 * inside a vertical stack. It binds each child property back to this control's own properties with
 * source: this, so values set later from XAML or a view model still reach the children. The tap
 * recognizer is attached to the whole view, so a tap on the icon, the text or the background all
 * count.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Shared.Controls.Buttons
{
    /// <summary>
    /// A small square button: an icon over a short text; a tap runs Command with
    /// CommandParameter.
    /// </summary>
    public class ShortcutButton : ContentView
    {
        /// <summary>
        /// Color.Default leaves the stack's background at the platform default until a colour is
        /// given.
        /// </summary>
        public static readonly BindableProperty BackColorProperty = BindableProperty.Create(nameof(BackColor), typeof(Color), typeof(ShortcutButton), Color.Default);
        public static readonly BindableProperty ImageIconProperty = BindableProperty.Create(nameof(ImageIcon), typeof(ImageSource), typeof(ShortcutButton));
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ShortcutButton));
        public static readonly BindableProperty ImagePaddingProperty = BindableProperty.Create(nameof(ImagePadding), typeof(Thickness), typeof(ShortcutButton), default(Thickness));
        /// <summary>
        /// The label always takes this value through its binding, so 10 is the text size whenever
        /// FontSize is not set.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(ShortcutButton), 10d);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ShortcutButton));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ShortcutButton));

        public Color BackColor { get { return (Color)GetValue(BackColorProperty); } set { SetValue(BackColorProperty, value); } }
        public ImageSource ImageIcon { get { return (ImageSource)GetValue(ImageIconProperty); } set { SetValue(ImageIconProperty, value); } }
        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public Thickness ImagePadding { get { return (Thickness)GetValue(ImagePaddingProperty); } set { SetValue(ImagePaddingProperty, value); } }
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public ICommand Command { get { return (ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); } }
        public object CommandParameter { get { return GetValue(CommandParameterProperty); } set { SetValue(CommandParameterProperty, value); } }

        public ShortcutButton()
        {
            // The height of 30 is fixed whatever the image's own size. ImagePadding is bound to
            // the image's Margin, so it adds space around the icon rather than inside it.
            Image icon = new Image { HeightRequest = 30 };
            icon.SetBinding(Image.SourceProperty, new Binding(nameof(ImageIcon), source: this));
            icon.SetBinding(MarginProperty, new Binding(nameof(ImagePadding), source: this));

            // Colour, weight and alignment are fixed here. Only the text and size are bindable, so
            // the text stays white whatever BackColor is.
            Label text = new Label { TextColor = Color.White, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center };
            text.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            text.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));

            // Spacing 0 places the text directly under the icon.
            StackLayout stack = new StackLayout { Spacing = 0, Children = { icon, text } };
            // The colour is painted by the stack that holds the icon and text, not by this view
            // itself.
            stack.SetBinding(BackgroundColorProperty, new Binding(nameof(BackColor), source: this));
            Content = stack;

            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // CanExecute is checked first, so the tap does nothing when there is no Command or
                // it reports false. The comparison with true is needed because ?. yields a
                // nullable bool.
                if (Command?.CanExecute(CommandParameter) == true)
                    Command.Execute(CommandParameter);
            };
            GestureRecognizers.Add(tap);
        }
    }
}
