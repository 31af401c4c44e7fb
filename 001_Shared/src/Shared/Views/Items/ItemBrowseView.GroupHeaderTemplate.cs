/*
 * Builds, in code, the header cell for item groups: a one-column grid with the group key on the
 * left and an optional tappable link on the right. A value converter from page or application
 * resources turns the group's Items into the background colour, link text, visibility, command and
 * command parameter, each chosen by a parameter string.
 */
using Shared.Controls.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Shared.Views.Items
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\Items\\ItemBrowseView.xaml")]
    public partial class ItemBrowseView : ELRANEXContentPage {
        /// <summary>
        /// Page resources are checked before application resources, so a page entry overrides the
        /// app-wide one; returns null when neither holds the key or the entry is not an
        /// IValueConverter.
        /// </summary>
        private IValueConverter FindTemplateConverter() {
            if (Resources != null && Resources.TryGetValue("TemplateConverter", out var value))
                return value as IValueConverter;
            if (Application.Current != null && Application.Current.Resources.TryGetValue("TemplateConverter", out var appValue))
                return appValue as IValueConverter;
            return null;
        }

        private object LoadGroupHeaderTemplate() {
            // May be null, in which case every binding below passes the raw Items value through
            // unconverted.
            var converter = FindTemplateConverter();

            var grid = new Grid();
            grid.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Items", converter: converter, converterParameter: "Backcolor"));
            // Both labels share this single star column; their Start and End alignments keep the
            // key left and the link right.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var keyLabel = new Label {
                Padding = new Thickness(6, 0, 0, 0),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            keyLabel.SetBinding(Label.TextProperty, "Key");
            grid.Children.Add(keyLabel);

            var linkLabel = new Label {
                FontSize = 16,
                Padding = new Thickness(12, 0, 6, 0),
                TextColor = Color.Black,
                BackgroundColor = Color.Transparent,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.End,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Fill
            };
            linkLabel.SetBinding(Label.TextProperty, new Binding("Items", converter: converter, converterParameter: "LinkText"));
            linkLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Items", converter: converter, converterParameter: "HasUrl"));

            // The tap command and its parameter both come from Items through the converter.
            var linkTap = new TapGestureRecognizer();
            linkTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("Items", converter: converter, converterParameter: "LinkCommand"));
            linkTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Items", converter: converter, converterParameter: "LinkObject"));
            linkLabel.GestureRecognizers.Add(linkTap);
            grid.Children.Add(linkLabel);

            return new ViewCell { View = grid };
        }
    }
}
