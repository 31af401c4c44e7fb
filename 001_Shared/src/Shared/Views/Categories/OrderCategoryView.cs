/*
 * Builds a category page from code, binding every part by property name to an
 * OrderCategoryViewModel made for the order and category level. The model holds the state: the
 * shown categories, the header lines, the select-all column width, the add row height and the done
 * button's look. The only event handler forwards search text to the model. Each list row binds its
 * own checkbox, tap and swipe commands against the category item it shows.
 */
using System.Collections.Generic;
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.Controls.Panels;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers;
using Shared.ViewModels.Categories;
using Xamarin.Forms;
using SyncList = Syncfusion.ListView.XForms;

namespace Shared.Views.Categories
{
    /// <summary>
    /// A level of the supplier's categories: search, select (all) and add the selected ones'
    /// items, tap to open, swipe right to delete.
    /// </summary>
    public class OrderCategoryView : ELRANEXContentPage
    {
        public OrderCategoryView(Order order, CategorySet categorySet, List<Category> categories, List<Category> previous)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            var model = new OrderCategoryViewModel(Navigation, order, categorySet, categories, previous);
            // The page's BackCommand binds to the model's BackCommand once BindingContext is set
            // at the end of the constructor.
            SetBinding(BackCommandProperty, new Binding("BackCommand"));

            var header = new HeaderPanel();
            header.SetBinding(HeaderPanel.TopLineProperty, "PrimaryHeaderDisplayString");
            header.SetBinding(HeaderPanel.BottomLineProperty, "SecondaryHeaderDisplayString");

            var search = new Entry { Placeholder = "search categories" };
            // Each change sends the new text to the model's TextChangedCommand, which presumably
            // filters the list; there is no text binding.
            search.TextChanged += (s, e) => model.TextChangedCommand.Execute(e.NewTextValue);
            var selectAll = new Button { Text = "ALL" };
            selectAll.SetBinding(Button.CommandProperty, "SelectAllCommand");
            var selectAllColumn = new ColumnDefinition();
            // The model's SelectAllColumnWidth sizes the ALL button's column, and the search box
            // takes the rest.
            selectAllColumn.SetBinding(ColumnDefinition.WidthProperty, "SelectAllColumnWidth");
            var searchRow = new Grid { ColumnDefinitions = { selectAllColumn, new ColumnDefinition() } };
            searchRow.Children.Add(selectAll, 0, 0);
            searchRow.Children.Add(search, 1, 0);

            // DataTemplate calls row for each shown item.
            var list = new SyncList.SfListView { ItemSize = 50, ItemTemplate = new DataTemplate(row) };
            list.SetBinding(SyncList.SfListView.ItemsSourceProperty, "Categories");

            var add = new Button { Text = "ADD SELECTED" };
            add.SetBinding(Button.CommandProperty, "AddSelectedCommand");
            var addRow = new RowDefinition();
            // The ADD SELECTED row's height comes from the model's AddAllRowHeight.
            addRow.SetBinding(RowDefinition.HeightProperty, "AddAllRowHeight");

            var back = new NavigationButton { Text = "BACK" };
            back.SetBinding(NavigationButton.CommandProperty, "BackCommand");
            var done = new NavigationButton();
            done.SetBinding(NavigationButton.TextProperty, "DoneText");
            done.SetBinding(NavigationButton.ImageIconProperty, "DoneImage");
            done.SetBinding(NavigationButton.CommandProperty, "DoneCommand");
            done.SetBinding(IsVisibleProperty, "ShowDoneButton");
            var buttons = new Grid { ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition() } };
            buttons.Children.Add(back, 0, 0);
            buttons.Children.Add(done, 1, 0);

            // The rows, from top to bottom: header 50, search 40, list filling the rest, the bound
            // add row, and the buttons 60.
            var page = new Grid { RowSpacing = 0, RowDefinitions = { new RowDefinition { Height = 50 }, new RowDefinition { Height = 40 }, new RowDefinition(), addRow, new RowDefinition { Height = 60 } } };
            page.Children.Add(header, 0, 0);
            page.Children.Add(searchRow, 0, 1);
            page.Children.Add(list, 0, 2);
            page.Children.Add(add, 0, 3);
            page.Children.Add(buttons, 0, 4);
            Content = page;
            // The model is set as binding context last; the string bindings above resolve against
            // it once it is set.
            BindingContext = model;
        }

        /// <summary>
        /// A category row: its tick box when it can be selected, its name (tap to open), and a
        /// right swipe that deletes it.
        /// </summary>
        private static object row()
        {
            // Inside a row, paths resolve against the row's category item, and "." passes that
            // item as the command parameter. The CheckBox ignores input, so a tap reaches the
            // box's recognizer and CheckboxTappedCommand, while the tick only follows Selected.
            var check = new CheckBox { InputTransparent = true };
            check.SetBinding(CheckBox.IsCheckedProperty, "Selected");
            var box = new ContentView { Content = check, WidthRequest = 50 };
            // When the category cannot be selected the box is hidden, and the name moves to the
            // row's left edge.
            box.SetBinding(IsVisibleProperty, "IsSelectable");
            var boxTap = new TapGestureRecognizer();
            boxTap.SetBinding(TapGestureRecognizer.CommandProperty, "CheckboxTappedCommand");
            boxTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            box.GestureRecognizers.Add(boxTap);

            var name = new Label { FontSize = 16, VerticalTextAlignment = TextAlignment.Center };
            name.SetBinding(Label.TextProperty, "Description");
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "CategoryTappedCommand");
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            name.GestureRecognizers.Add(tap);

            var cell = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(6, 0), Children = { box, name } };
            // The swipe is on the whole cell, so a right swipe anywhere on the row runs its
            // SwipeRightCommand.
            var swipe = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
            swipe.SetBinding(SwipeGestureRecognizer.CommandProperty, "SwipeRightCommand");
            swipe.SetBinding(SwipeGestureRecognizer.CommandParameterProperty, ".");
            cell.GestureRecognizers.Add(swipe);
            return new ViewCell { View = cell };
        }
    }
}
