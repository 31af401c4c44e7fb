/*
 * Header bar whose labels and menu button bind to this control's own properties. The menu is a
 * hidden stack placed beneath the bar, and the button toggles its visibility. fillMenu rebuilds
 * the menu's children whenever MenuOptions is given a new value. Each built entry hides the menu
 * before running SlideoutCommand with its HamburgerMenuItem.
 */
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace Shared.Controls.Panels
{
    /// <summary>
    /// The bar at the top of a page: two header lines and, when settings are enabled, a menu
    /// button that opens the slideout entries. A tapped entry runs SlideoutCommand with it.
    /// </summary>
    public class HeaderPanel : ContentView
    {
        /// <summary>
        /// Defaults to false, so the menu button stays hidden until a page enables settings.
        /// </summary>
        public static readonly BindableProperty SettingsEnabledProperty = BindableProperty.Create(nameof(SettingsEnabled), typeof(bool), typeof(HeaderPanel), false);
        public static readonly BindableProperty TopLineProperty = BindableProperty.Create(nameof(TopLine), typeof(string), typeof(HeaderPanel));
        public static readonly BindableProperty BottomLineProperty = BindableProperty.Create(nameof(BottomLine), typeof(string), typeof(HeaderPanel));
        public static readonly BindableProperty HamburgerHeaderProperty = BindableProperty.Create(nameof(HamburgerHeader), typeof(string), typeof(HeaderPanel));
        /// <summary>
        /// The callback fires only when MenuOptions gets a new value. Adding items to the same
        /// collection does not rebuild the menu.
        /// </summary>
        public static readonly BindableProperty MenuOptionsProperty = BindableProperty.Create(nameof(MenuOptions), typeof(IEnumerable), typeof(HeaderPanel), propertyChanged: (b, o, n) => ((HeaderPanel)b).fillMenu());
        public static readonly BindableProperty SlideoutCommandProperty = BindableProperty.Create(nameof(SlideoutCommand), typeof(ICommand), typeof(HeaderPanel));

        public bool SettingsEnabled
        {
            get { return (bool)GetValue(SettingsEnabledProperty); }
            set { SetValue(SettingsEnabledProperty, value); }
        }

        public string TopLine
        {
            get { return (string)GetValue(TopLineProperty); }
            set { SetValue(TopLineProperty, value); }
        }

        public string BottomLine
        {
            get { return (string)GetValue(BottomLineProperty); }
            set { SetValue(BottomLineProperty, value); }
        }

        public string HamburgerHeader
        {
            get { return (string)GetValue(HamburgerHeaderProperty); }
            set { SetValue(HamburgerHeaderProperty, value); }
        }

        public IEnumerable MenuOptions
        {
            get { return (IEnumerable)GetValue(MenuOptionsProperty); }
            set { SetValue(MenuOptionsProperty, value); }
        }

        public ICommand SlideoutCommand
        {
            get { return (ICommand)GetValue(SlideoutCommandProperty); }
            set { SetValue(SlideoutCommandProperty, value); }
        }

        /// <summary>
        /// Initialized with the field, so it already exists when a MenuOptions value triggers
        /// fillMenu. It starts hidden and only the menu button shows it.
        /// </summary>
        private StackLayout menu = new StackLayout { IsVisible = false, BackgroundColor = Color.White };

        public HeaderPanel()
        {
            Label topLine = new Label { FontAttributes = FontAttributes.Bold, TextColor = Color.White };
            topLine.SetBinding(Label.TextProperty, new Binding(nameof(TopLine), source: this));

            Label bottomLine = new Label { TextColor = Color.White };
            bottomLine.SetBinding(Label.TextProperty, new Binding(nameof(BottomLine), source: this));

            Button menuButton = new Button { Text = "MENU", HorizontalOptions = LayoutOptions.End };
            // TargetNullValue keeps the text MENU while HamburgerHeader is null. An empty string
            // is not null and would give a blank button.
            menuButton.SetBinding(Button.TextProperty, new Binding(nameof(HamburgerHeader), source: this) { TargetNullValue = "MENU" });
            menuButton.SetBinding(IsVisibleProperty, new Binding(nameof(SettingsEnabled), source: this));
            // Tapping again closes the menu without running any entry.
            menuButton.Clicked += (s, e) => menu.IsVisible = !menu.IsVisible;

            Grid bar = new Grid { BackgroundColor = Color.Black };
            // When a resource named colorBackgroundDark is present it sets the bar colour, and
            // later changes to that resource are followed.
            bar.SetDynamicResource(BackgroundColorProperty, "colorBackgroundDark");
            // With no rows or columns defined, both children share one grid cell. The labels sit
            // on the left and the End-aligned button sits over the right side.
            bar.Children.Add(new StackLayout { Spacing = 0, Padding = new Thickness(6, 3), Children = { topLine, bottomLine } });
            bar.Children.Add(menuButton);

            // The menu is stacked below the bar, so opening it makes this panel taller.
            Content = new StackLayout { Spacing = 0, Children = { bar, menu } };
        }

        private void fillMenu()
        {
            // Clearing first makes a new MenuOptions value replace the old entries instead of
            // adding to them. A null value leaves the menu empty.
            menu.Children.Clear();

            if (MenuOptions == null)
                return;

            foreach (object option in MenuOptions)
            {
                HamburgerMenuItem item = option as HamburgerMenuItem;
                // Objects that are not HamburgerMenuItem, and items with empty Text, become 6-unit
                // spacers. An example is the ("", "") item that OfflineOptionHelper adds after its
                // entry.
                if (item == null || string.IsNullOrEmpty(item.Text))
                {
                    menu.Children.Add(new BoxView { HeightRequest = 6 });
                    continue;
                }

                Button entry = new Button { Text = item.Text };
                // item is declared inside the loop, so each handler captures its own entry.
                entry.Clicked += (s, e) =>
                {
                    menu.IsVisible = false;
                    // With no SlideoutCommand, a tap only closes the menu. CanExecute is not
                    // consulted before Execute.
                    SlideoutCommand?.Execute(item);
                };
                menu.Children.Add(entry);
            }
        }
    }
}
