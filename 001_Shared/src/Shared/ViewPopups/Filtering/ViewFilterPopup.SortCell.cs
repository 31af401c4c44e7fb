/*
 * Builds one list cell for the popup in code: a row 48 units high with an indicator column and a
 * description column. The cell's parts take their values from the bound item's Column0Width,
 * Selected, IsAscending, IsDescending and Description properties. Images are loaded through
 * LoadImageResource. Colors come from LookupStaticResource, which searches the page's resources
 * and then the application's.
 */
using Rg.Plugins.Popup.Pages;
using Shared.Controls.Images;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Shared.ViewPopups.Filtering {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("ViewPopups\\Filtering\\ViewFilterPopup.xaml")]
    public partial class ViewFilterPopup : PopupPage {
        
        private object LoadDataTemplate() {
            var categoryCell = new ViewCell();
            // Each cell gets its own name scope, separate from the page's.
            NameScope.SetNameScope(categoryCell, new NameScope());

            var cellGrid = new Grid();
            cellGrid.SetValue(VisualElement.HeightRequestProperty, 48d);
            var column0 = new ColumnDefinition();
            // The bound item sets the width of the indicator column. The second column, sized "*",
            // takes whatever width remains.
            column0.SetBinding(ColumnDefinition.WidthProperty, new Binding("Column0Width"));
            cellGrid.ColumnDefinitions.Add(column0);
            var column1 = new ColumnDefinition();
            column1.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("*"));
            cellGrid.ColumnDefinitions.Add(column1);

            var indicatorGrid = new Grid();
            indicatorGrid.SetValue(Grid.ColumnProperty, 0);
            // The whole indicator area shows only while Selected is true, so an unselected row
            // shows neither the circle nor an arrow.
            indicatorGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("Selected"));

            // None of the three images sets a row or column, so all of them share the single cell
            // of indicatorGrid. Children added later draw on top, which puts the arrows over this
            // dark circle.
            var categorySelection = new ColorizedImage();
            categorySelection.Source = LoadImageResource("Shared.Resources.Images.circle_background.png");
            // The cast unboxes the resource, so a key that holds something other than a Color
            // throws InvalidCastException.
            categorySelection.Color = (Color)LookupStaticResource("colorBackgroundDark");
            categorySelection.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            categorySelection.SetValue(View.MarginProperty, new Thickness(5, 0, 0, 0));
            indicatorGrid.Children.Add(categorySelection);

            var categoryNameASC = new ColorizedImage();
            // Each arrow has its own visibility binding. If IsAscending and IsDescending are both
            // false, a selected row shows only the circle.
            categoryNameASC.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAscending"));
            categoryNameASC.Source = LoadImageResource("Shared.Resources.Images.circle_uparrow.png");
            categoryNameASC.Color = (Color)LookupStaticResource("fontLight");
            categoryNameASC.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            categoryNameASC.SetValue(View.MarginProperty, new Thickness(5, 0, 0, 0));
            indicatorGrid.Children.Add(categoryNameASC);

            var categoryNameDESC = new ColorizedImage();
            categoryNameDESC.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDescending"));
            categoryNameDESC.Source = LoadImageResource("Shared.Resources.Images.circle_downarrow.png");
            categoryNameDESC.Color = (Color)LookupStaticResource("fontLight");
            categoryNameDESC.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            categoryNameDESC.SetValue(View.MarginProperty, new Thickness(5, 0, 0, 0));
            indicatorGrid.Children.Add(categoryNameDESC);

            cellGrid.Children.Add(indicatorGrid);

            var categoryDescription = new Label();
            categoryDescription.SetBinding(Label.TextProperty, new Binding("Description"));
            categoryDescription.SetValue(Grid.ColumnProperty, 1);
            categoryDescription.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Start"));
            categoryDescription.SetValue(VisualElement.BackgroundColorProperty, Color.Transparent);
            categoryDescription.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            categoryDescription.SetValue(Label.TextColorProperty, Color.Black);
            categoryDescription.SetValue(Label.FontSizeProperty, 14d);
            categoryDescription.SetValue(View.MarginProperty, new Thickness(6, 0, 0, 0));
            categoryDescription.SetValue(Label.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));
            cellGrid.Children.Add(categoryDescription);

            categoryCell.View = cellGrid;
            return categoryCell;
        }

        private static ImageSource LoadImageResource(string resource) {
            // The value comes from ProvideValue called with no service provider. The cast throws
            // if the result is not an ImageSource.
            return (ImageSource)new ImageResourceExtension { Source = resource }.ProvideValue(null);
        }

        private object LookupStaticResource(string key) {
            object value;
            // The page's own dictionary is checked first, so a page-level key overrides an
            // application-wide key with the same name.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // Nothing in LoadDataTemplate catches this exception, so a missing color key aborts
            // building the cell.
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }
    }
}
