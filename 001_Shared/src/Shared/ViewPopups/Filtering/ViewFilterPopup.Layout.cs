/*
 * Builds the filter popup's view tree in code: a centred scale animation, then a frame holding a
 * five-row, two-column grid with a title, a filter entry, sort and filter headers, three item
 * lists and a row of exit, clear and apply buttons. Every control binds by property name to the
 * page's binding context, so that context must supply Title, FilterText, Sorts, Filters,
 * SelectedFilters, the row heights and the commands.
 */
using System;
using P42.Utils;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Shared.Behaviors;
using Shared.Controls.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static P42.Utils.Constants;

namespace Shared.ViewPopups.Filtering
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewFilterPopup : PopupPage
    {
        private ViewFilterPopup @this;
        private Shared.Classes.VariableStack main;
        private Entry searchEntry;

        private void InitializeComponent()
        {
            @this = this;

            BackgroundColor = Color.FromHex("#AA000000");
            Opacity = 1d;

            Animation = new ScaleAnimation
            {
                PositionIn = MoveAnimationOptions.Center,
                PositionOut = MoveAnimationOptions.Center,
                ScaleIn = 0.8,
                ScaleOut = 0.8,
                DurationIn = 200,
                DurationOut = 100,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true
            };

            var frame = new Frame
            {
                BackgroundColor = (Color)Application.Current.Resources["colorBackgroundDark"],
                Padding = new Thickness(1d),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            var mainGrid = new Grid
            {
                BackgroundColor = (Color)Application.Current.Resources["colorBackgroundDark"],
                ColumnSpacing = 3d,
                RowSpacing = 0d
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            var filterTextRow = new RowDefinition();
            filterTextRow.SetBinding(RowDefinition.HeightProperty, "FilterTextHeight");
            mainGrid.RowDefinitions.Add(filterTextRow);
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var titleLabel = CreateHeaderLabel();
            titleLabel.SetBinding(Label.TextProperty, "Title");
            Grid.SetRow(titleLabel, 0);
            Grid.SetColumn(titleLabel, 0);
            Grid.SetColumnSpan(titleLabel, 2);
            mainGrid.Children.Add(titleLabel);

            searchEntry = new Entry
            {
                IsSpellCheckEnabled = false,
                IsTextPredictionEnabled = false,
                HeightRequest = 40d,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
                Placeholder = "filter text...",
                BackgroundColor = Color.FromHex("#EEEEEE"),
                TextColor = Color.Black,
                FontSize = 14d,
                FontAttributes = FontAttributes.Bold,
                Keyboard = Keyboard.Default
            };
            searchEntry.SetBinding(VisualElement.IsVisibleProperty, "ShowFilterText");
            searchEntry.SetBinding(Entry.TextProperty, "FilterText", BindingMode.TwoWay);
            Grid.SetRow(searchEntry, 1);
            Grid.SetColumn(searchEntry, 0);
            Grid.SetColumnSpan(searchEntry, 2);
            mainGrid.Children.Add(searchEntry);

            var sortByLabel = CreateHeaderLabel();
            sortByLabel.Text = "SORT BY";
            Grid.SetRow(sortByLabel, 2);
            Grid.SetColumn(sortByLabel, 0);
            Grid.SetColumnSpan(sortByLabel, 1);
            mainGrid.Children.Add(sortByLabel);

            var filterByLabel = CreateHeaderLabel();
            filterByLabel.Text = "FILTER BY";
            Grid.SetRow(filterByLabel, 2);
            Grid.SetColumn(filterByLabel, 1);
            Grid.SetColumnSpan(filterByLabel, 1);
            mainGrid.Children.Add(filterByLabel);

            var filtersGrid = new Grid
            {
                RowSpacing = 1d,
                ColumnSpacing = 0d
            };
            Grid.SetRow(filtersGrid, 3);
            Grid.SetColumn(filtersGrid, 1);
            Grid.SetColumnSpan(filtersGrid, 1);
            var selectedListRow = new RowDefinition();
            selectedListRow.SetBinding(RowDefinition.HeightProperty, "SelectedListHeight");
            filtersGrid.RowDefinitions.Add(selectedListRow);
            filtersGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var selectedFiltersList = CreateTappableList("SelectedFilters");
            selectedFiltersList.VerticalOptions = LayoutOptions.Fill;
            selectedFiltersList.ItemTemplate = new DataTemplate(CreateFilterItemCell);
            Grid.SetRow(selectedFiltersList, 0);
            filtersGrid.Children.Add(selectedFiltersList);

            var filtersList = CreateTappableList("Filters");
            filtersList.VerticalOptions = LayoutOptions.Fill;
            filtersList.ItemTemplate = new DataTemplate(new FilterItemTemplate().LoadDataTemplate);
            Grid.SetRow(filtersList, 1);
            filtersGrid.Children.Add(filtersList);

            mainGrid.Children.Add(filtersGrid);

            var sortsList = CreateTappableList("Sorts");
            sortsList.ItemTemplate = new DataTemplate(LoadDataTemplate);
            Grid.SetRow(sortsList, 3);
            Grid.SetColumn(sortsList, 0);
            Grid.SetColumnSpan(sortsList, 1);
            mainGrid.Children.Add(sortsList);

            var buttonGrid = new Grid();
            buttonGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "colorBackgroundDark");
            Grid.SetRow(buttonGrid, 4);
            Grid.SetColumn(buttonGrid, 0);
            Grid.SetColumnSpan(buttonGrid, 2);
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var exitButton = new NavigationButton();
            exitButton.SetValue(NavigationButton.TextProperty, "EXIT");
            exitButton.SetDynamicResource(NavigationButton.BackColorProperty, "colorBackgroundDark");
            exitButton.SetBinding(NavigationButton.CommandProperty, "ExitCommand");
            exitButton.ImageIcon = GetImage("Shared.Resources.Images.circle_cancel.png");
            exitButton.SetValue(NavigationButton.TextPaddingProperty, new Thickness(3d, 0d, 0d, 0d));
            exitButton.SetValue(NavigationButton.IconAlignmentProperty, LayoutOptions.Start);
            exitButton.SetValue(NavigationButton.ImagePaddingProperty, new Thickness(5d));
            exitButton.SetValue(NavigationButton.HorizontalTextAlignmentProperty, TextAlignment.Start);
            exitButton.HorizontalOptions = LayoutOptions.Fill;
            exitButton.VerticalOptions = LayoutOptions.Fill;
            Grid.SetRow(exitButton, 0);
            Grid.SetColumn(exitButton, 0);
            Grid.SetColumnSpan(exitButton, 1);
            buttonGrid.Children.Add(exitButton);

            var clearButton = new ShortcutButton();
            Grid.SetColumn(clearButton, 1);
            clearButton.SetDynamicResource(ShortcutButton.BackColorProperty, "colorBackgroundDark");
            clearButton.ImageIcon = GetImage("Shared.Resources.Images.circle_cancel.png");
            clearButton.SetValue(ShortcutButton.TextProperty, "CLEAR");
            clearButton.SetValue(ShortcutButton.ImagePaddingProperty, new Thickness(0d, 0d, 0d, 0d));
            clearButton.SetValue(ShortcutButton.FontSizeProperty, 10d);
            clearButton.HorizontalOptions = LayoutOptions.Center;
            clearButton.WidthRequest = 50d;
            clearButton.SetBinding(ShortcutButton.CommandProperty, "ClearCommand");
            buttonGrid.Children.Add(clearButton);

            var applyButton = new NavigationButton();
            applyButton.SetValue(NavigationButton.TextProperty, "APPLY");
            applyButton.SetDynamicResource(NavigationButton.BackColorProperty, "colorBackgroundDark");
            applyButton.SetBinding(NavigationButton.CommandProperty, "ApplyCommand");
            applyButton.ImageIcon = GetImage("Shared.Resources.Images.circle_done.png");
            applyButton.SetValue(NavigationButton.TextPaddingProperty, new Thickness(0d, 0d, 3d, 0d));
            applyButton.SetValue(NavigationButton.ImagePaddingProperty, new Thickness(5d));
            applyButton.SetValue(NavigationButton.HorizontalTextAlignmentProperty, TextAlignment.End);
            applyButton.HorizontalOptions = LayoutOptions.Fill;
            applyButton.VerticalOptions = LayoutOptions.Fill;
            Grid.SetRow(applyButton, 0);
            Grid.SetColumn(applyButton, 2);
            Grid.SetColumnSpan(applyButton, 1);
            buttonGrid.Children.Add(applyButton);

            mainGrid.Children.Add(buttonGrid);

            // The grid constructor's filter inputs (empty otherwise).
            main = new Shared.Classes.VariableStack();
            Grid.SetRow(main, 3);
            Grid.SetColumnSpan(main, 2);
            mainGrid.Children.Add(main);

            frame.Content = mainGrid;
            Content = frame;
        }

        private static Label CreateHeaderLabel()
        {
            var label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 16d,
                Margin = new Thickness(0d, 0d, 0d, 0d),
                FontAttributes = FontAttributes.Bold
            };
            // Dynamic resources let header colours follow later changes to the application's
            // resources.
            label.SetDynamicResource(VisualElement.BackgroundColorProperty, "colorBackgroundDark");
            label.SetDynamicResource(Label.TextColorProperty, "fontLight");
            return label;
        }

        /// <summary>
        /// Binds the list's items to the given path and routes its ItemTapped event, through the
        /// application's TappedItemConverter resource, to the context's ItemTapped command.
        /// </summary>
        private static ListView CreateTappableList(string itemsSourcePath)
        {
            var list = new ListView
            {
                BackgroundColor = Color.White,
                RowHeight = 48
            };
            list.SetBinding(ItemsView<Cell>.ItemsSourceProperty, itemsSourcePath);

            var tapBehavior = new EventToCommandBehavior
            {
                EventName = "ItemTapped",
                Converter = (IValueConverter)Application.Current.Resources["TappedItemConverter"]
            };
            tapBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "ItemTapped");
            list.Behaviors.Add(tapBehavior);

            return list;
        }

        private static ImageSource GetImage(string resource)
        {
            return (ImageSource)new ImageResourceExtension { Source = resource }.ProvideValue(null);
        }
    }
}
