/*
 * A bottom-bar button: a Grid that holds an icon Image and a text Label in the same cell. Every
 * look setting is a bindable property on the control, and the inner views bind to those properties
 * with the control as source. Subclasses such as BackButton style it only by setting these
 * properties or dynamic resources. A tap runs Command with a null parameter when Command allows
 * it.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Shared.Controls.Buttons
{
    /// <summary>
    /// A bottom-bar button: an icon and a text on a coloured ground; a tap runs Command.
    /// </summary>
    public class NavigationButton : ContentView
    {
        /// <summary>
        /// Color.Default leaves the ground unset until a caller gives a colour, as BackButton does
        /// through a dynamic resource.
        /// </summary>
        public static readonly BindableProperty BackColorProperty = BindableProperty.Create(nameof(BackColor), typeof(Color), typeof(NavigationButton), Color.Default);
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(NavigationButton));
        public static readonly BindableProperty ImageIconProperty = BindableProperty.Create(nameof(ImageIcon), typeof(ImageSource), typeof(NavigationButton));
        public static readonly BindableProperty TextPaddingProperty = BindableProperty.Create(nameof(TextPadding), typeof(Thickness), typeof(NavigationButton), default(Thickness));
        public static readonly BindableProperty ImagePaddingProperty = BindableProperty.Create(nameof(ImagePadding), typeof(Thickness), typeof(NavigationButton), default(Thickness));
        /// <summary>
        /// The icon sits at the end by default; BackButton moves it to the start.
        /// </summary>
        public static readonly BindableProperty IconAlignmentProperty = BindableProperty.Create(nameof(IconAlignment), typeof(LayoutOptions), typeof(NavigationButton), LayoutOptions.End);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(NavigationButton), TextAlignment.Center);
        /// <summary>
        /// The text size is 18 unless a caller sets another.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(NavigationButton), 18d);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(NavigationButton));

        public Color BackColor { get { return (Color)GetValue(BackColorProperty); } set { SetValue(BackColorProperty, value); } }
        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public ImageSource ImageIcon { get { return (ImageSource)GetValue(ImageIconProperty); } set { SetValue(ImageIconProperty, value); } }
        public Thickness TextPadding { get { return (Thickness)GetValue(TextPaddingProperty); } set { SetValue(TextPaddingProperty, value); } }
        public Thickness ImagePadding { get { return (Thickness)GetValue(ImagePaddingProperty); } set { SetValue(ImagePaddingProperty, value); } }
        public LayoutOptions IconAlignment { get { return (LayoutOptions)GetValue(IconAlignmentProperty); } set { SetValue(IconAlignmentProperty, value); } }
        public TextAlignment HorizontalTextAlignment { get { return (TextAlignment)GetValue(HorizontalTextAlignmentProperty); } set { SetValue(HorizontalTextAlignmentProperty, value); } }
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public ICommand Command { get { return (ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); } }

        public NavigationButton()
        {
            // The icon is fixed at 40 wide; its placement within the cell comes from IconAlignment
            // and ImagePadding.
            Image icon = new Image { WidthRequest = 40 };
            icon.SetBinding(Image.SourceProperty, new Binding(nameof(ImageIcon), source: this));
            icon.SetBinding(MarginProperty, new Binding(nameof(ImagePadding), source: this));
            icon.SetBinding(HorizontalOptionsProperty, new Binding(nameof(IconAlignment), source: this));

            // The text colour and weight are fixed here and are not bindable.
            Label text = new Label { TextColor = Color.White, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };
            // Each binding uses the control as source, so it reads the control's own properties,
            // not the inherited binding context.
            text.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            text.SetBinding(Label.PaddingProperty, new Binding(nameof(TextPadding), source: this));
            text.SetBinding(Label.HorizontalTextAlignmentProperty, new Binding(nameof(HorizontalTextAlignment), source: this));
            text.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));

            // Both children share the grid's single cell, so the text lies over the icon;
            // alignment and padding keep them apart. For example, BackButton puts the icon at the
            // start and pads the text 3 from the left.
            Grid grid = new Grid { Children = { icon, text } };
            // The ground colour goes on the grid, which fills the ContentView.
            grid.SetBinding(BackgroundColorProperty, new Binding(nameof(BackColor), source: this));
            Content = grid;

            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // A null Command, or one whose CanExecute(null) is false, leaves the tap ignored.
                if (Command?.CanExecute(null) == true)
                    Command.Execute(null);
            };
            GestureRecognizers.Add(tap);
        }
    }
}
