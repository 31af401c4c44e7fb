/*
 * Loads the popup's XAML layout, binds its named elements to fields, and builds the list cell for
 * each selected filter item: a lime-green check icon in a fixed 32-unit column beside a bold
 * label.
 */
using Rg.Plugins.Popup.Services;
using Shared.Controls.Images;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Shared.ViewPopups.Filtering
{
    public partial class ViewFilterPopup
    {
        void __InitComponentRuntime()
        {
            // Loading must come first, because the lookups below find names only after the XAML
            // has filled the name scope.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::Shared.ViewPopups.Filtering.ViewFilterPopup)); 
            this.@this = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Shared.ViewPopups.Filtering.ViewFilterPopup>(this, "this"); 
            searchEntry = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>(this, "searchEntry"); 
        }

        /// <summary>
        /// Static, so it uses no popup state, and each call builds a new cell.
        /// </summary>
        static ViewCell CreateFilterItemCell()
        {
            var grid = new Grid { HeightRequest = 48d };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(32) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var imageResource = new ImageResourceExtension { Source = "Shared.Resources.Images.circle_done.png" };
            var icon = new ColorizedImage
            {
                Source = (ImageSource)imageResource.ProvideValue(null),
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(5d, 0d, 0d, 0d)
            };
            icon.SetValue(ColorizedImage.ColorProperty, Color.LimeGreen);
            grid.Children.Add(icon);

            var description = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                BackgroundColor = Color.Transparent,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                FontSize = 14d,
                Margin = new Thickness(6d, 0d, 0d, 0d),
                FontAttributes = FontAttributes.Bold
            };
            // Resolves against the cell's BindingContext, so each bound item needs a Description
            // property for text to show.
            description.SetBinding(Label.TextProperty, new Binding("Description"));
            // Column 1 is the star column, so the text fills the width left after the icon, which
            // stays in default column 0.
            Grid.SetColumn(description, 1);
            grid.Children.Add(description);

            return new ViewCell { View = grid };
        }
    }
}
