/*
 * Builds in code the visual tree for one order row, the same way a XAML data template would, and
 * returns its root. Each call makes a new GestureFrame wrapping a six-row grid. Labels, status
 * colour, selection markers and gesture commands are all bound by property-name strings, so they
 * resolve against whatever binding context the list later gives the returned frame. A selection
 * overlay sits on top of the text and is shown only in select mode.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using Shared.Controls.Frames;
using Shared.Controls.Images;
using Shared.Controls.Pages;

namespace Shared.Views.Dashboards
{
    public partial class ActiveDashboardViewV2 : ELRANEXContentPage
    {
        private sealed partial class OrderTemplateLoader
        {
            internal object[] parentValues;
            internal object root;

            internal object LoadDataTemplate()
            {
                var imageBackground = new ColorizedImage();
                var imageUnchecked = new ColorizedImage();
                var imageChecked = new ColorizedImage();
                var gridSelection = new Grid();
                var gridRow = new Grid();
                var frameRow = new GestureFrame();

                // Name scope of the row
                var nameScope = new NameScope();
                // The name scope is attached to the row's root frame and created fresh on each
                // call, so every row gets its own lookup for the three image names and rows never
                // clash with each other.
                NameScope.SetNameScope(frameRow, nameScope);
                ((INameScope)nameScope).RegisterName("imageBackground", imageBackground);
                // StyleId is filled with the registered name only when nothing set it earlier, so
                // any existing value is kept.
                if (imageBackground.StyleId == null)
                    imageBackground.StyleId = "imageBackground";

                ((INameScope)nameScope).RegisterName("imageUnchecked", imageUnchecked);
                if (imageUnchecked.StyleId == null)
                    imageUnchecked.StyleId = "imageUnchecked";

                ((INameScope)nameScope).RegisterName("imageChecked", imageChecked);
                if (imageChecked.StyleId == null)
                    imageChecked.StyleId = "imageChecked";

                // Row
                frameRow.CornerRadius = 0f;
                // All bindings take a path string and resolve against the row's binding context
                // once it is set. A path that does not match a property fails quietly at run time
                // instead of throwing, so renames in the item type must be mirrored here.
                frameRow.SetBinding(VisualElement.BackgroundColorProperty, "HighlightColor");
                frameRow.Padding = new Thickness(0.0);
                frameRow.Margin = new Thickness(0.0);
                // Tap, long press and right swipe are handled by the frame, which covers the whole
                // row; the overlay below is input transparent so these gestures still reach it.
                frameRow.SetBinding(GestureFrame.TapCommandProperty, "TappedCommand");
                frameRow.SetBinding(GestureFrame.LongPressCommandProperty, "LongPressCommand");
                frameRow.SetBinding(GestureFrame.SwipeRightCommandProperty, "RightSwipeCommand");

                gridRow.BackgroundColor = Color.Transparent;
                gridRow.Margin = new Thickness(0.0);
                gridRow.RowSpacing = 0.0;
                gridRow.ColumnSpacing = 0.0;
                // There are five 20-unit rows of content plus a 1-unit row for the separator,
                // giving a fixed row height of 5 × 20 + 1 = 101. The single star column is shared
                // by every child, and overlapping is done by alignment rather than by columns.
                gridRow.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                gridRow.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                gridRow.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                gridRow.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                gridRow.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                gridRow.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
                gridRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var labelOrderIdentifier = new Label();
                // The right margin of 36 keeps text clear of the selection column, which is 32
                // wide plus a 3-unit overlay margin, so 35 in total.
                labelOrderIdentifier.Margin = new Thickness(6.0, 0.0, 36.0, 0.0);
                labelOrderIdentifier.SetBinding(Label.TextProperty, "OrderIdentifier");
                // The identifier and the date share row 0. Start alignment puts the identifier on
                // the left and End alignment puts the date on the right. Long values can overlap,
                // because both labels fill the full width.
                Grid.SetRow(labelOrderIdentifier, 0);
                labelOrderIdentifier.HorizontalOptions = LayoutOptions.Fill;
                labelOrderIdentifier.VerticalOptions = LayoutOptions.Fill;
                labelOrderIdentifier.HorizontalTextAlignment = TextAlignment.Start;
                labelOrderIdentifier.VerticalTextAlignment = TextAlignment.Center;
                labelOrderIdentifier.FontSize = 18;
                labelOrderIdentifier.FontAttributes = FontAttributes.Bold;
                gridRow.Children.Add(labelOrderIdentifier);

                var labelOrderDate = new Label();
                labelOrderDate.Margin = new Thickness(6.0, 0.0, 36.0, 0.0);
                labelOrderDate.SetBinding(Label.TextProperty, "Date");
                Grid.SetRow(labelOrderDate, 0);
                labelOrderDate.HorizontalOptions = LayoutOptions.Fill;
                labelOrderDate.VerticalOptions = LayoutOptions.Fill;
                labelOrderDate.HorizontalTextAlignment = TextAlignment.End;
                labelOrderDate.VerticalTextAlignment = TextAlignment.Center;
                labelOrderDate.FontSize = 18;
                labelOrderDate.FontAttributes = FontAttributes.Bold;
                gridRow.Children.Add(labelOrderDate);

                var labelCustomerNumber = new Label();
                labelCustomerNumber.Margin = new Thickness(6.0, 0.0, 36.0, 0.0);
                labelCustomerNumber.SetBinding(Label.TextProperty, "CustomerNumber");
                labelCustomerNumber.TextColor = Color.DimGray;
                // Row 1 repeats the same left/right pairing with customer number and customer
                // name, in smaller dim grey text.
                Grid.SetRow(labelCustomerNumber, 1);
                labelCustomerNumber.HorizontalOptions = LayoutOptions.Fill;
                labelCustomerNumber.VerticalOptions = LayoutOptions.Fill;
                labelCustomerNumber.HorizontalTextAlignment = TextAlignment.Start;
                labelCustomerNumber.VerticalTextAlignment = TextAlignment.Center;
                labelCustomerNumber.FontSize = 16;
                labelCustomerNumber.FontAttributes = FontAttributes.Bold;
                gridRow.Children.Add(labelCustomerNumber);

                var labelCustomer = new Label();
                labelCustomer.Margin = new Thickness(6.0, 0.0, 36.0, 0.0);
                labelCustomer.SetBinding(Label.TextProperty, "CustomerName");
                labelCustomer.TextColor = Color.DimGray;
                Grid.SetRow(labelCustomer, 1);
                labelCustomer.HorizontalOptions = LayoutOptions.Fill;
                labelCustomer.VerticalOptions = LayoutOptions.Fill;
                labelCustomer.HorizontalTextAlignment = TextAlignment.End;
                labelCustomer.VerticalTextAlignment = TextAlignment.Center;
                labelCustomer.FontSize = 16;
                labelCustomer.FontAttributes = FontAttributes.Bold;
                gridRow.Children.Add(labelCustomer);

                var labelTotalLine1 = new Label();
                labelTotalLine1.Margin = new Thickness(12.0, 0.0, 6.0, 0.0);
                Grid.SetRow(labelTotalLine1, 2);
                Grid.SetColumnSpan(labelTotalLine1, 1);
                labelTotalLine1.FontSize = 14;
                labelTotalLine1.FontAttributes = FontAttributes.Bold;
                labelTotalLine1.SetBinding(Label.TextProperty, "TotalLine1");
                labelTotalLine1.HorizontalOptions = LayoutOptions.Fill;
                labelTotalLine1.VerticalOptions = LayoutOptions.Fill;
                labelTotalLine1.HorizontalTextAlignment = TextAlignment.Start;
                labelTotalLine1.VerticalTextAlignment = TextAlignment.End;
                gridRow.Children.Add(labelTotalLine1);

                var labelTotalLine2 = new Label();
                labelTotalLine2.Margin = new Thickness(12.0, 0.0, 6.0, 0.0);
                Grid.SetRow(labelTotalLine2, 3);
                Grid.SetColumnSpan(labelTotalLine2, 1);
                labelTotalLine2.FontSize = 14;
                labelTotalLine2.FontAttributes = FontAttributes.Bold;
                labelTotalLine2.SetBinding(Label.TextProperty, "TotalLine2");
                labelTotalLine2.HorizontalOptions = LayoutOptions.Fill;
                labelTotalLine2.VerticalOptions = LayoutOptions.Fill;
                labelTotalLine2.HorizontalTextAlignment = TextAlignment.Start;
                labelTotalLine2.VerticalTextAlignment = TextAlignment.Start;
                gridRow.Children.Add(labelTotalLine2);

                var labelStatus = new Label();
                // The status label has no margin, so its bound StatusColor background fills the
                // whole width of row 4 as a coloured bar.
                Grid.SetRow(labelStatus, 4);
                Grid.SetColumnSpan(labelStatus, 1);
                labelStatus.FontAttributes = FontAttributes.Bold;
                labelStatus.SetBinding(VisualElement.BackgroundColorProperty, "StatusColor");
                labelStatus.SetBinding(Label.TextProperty, "Status");
                labelStatus.HorizontalOptions = LayoutOptions.Fill;
                labelStatus.VerticalOptions = LayoutOptions.Fill;
                labelStatus.HorizontalTextAlignment = TextAlignment.Center;
                labelStatus.VerticalTextAlignment = TextAlignment.Center;
                gridRow.Children.Add(labelStatus);

                // Selection
                gridSelection.SetBinding(VisualElement.IsVisibleProperty, "InSelectMode");
                Grid.SetRow(gridSelection, 0);
                Grid.SetRowSpan(gridSelection, 5);
                Grid.SetColumnSpan(gridSelection, 1);
                // With input transparency on, touches pass through the overlay to the frame, so
                // selecting still goes through TappedCommand and the other bound commands.
                gridSelection.InputTransparent = true;
                gridSelection.Margin = new Thickness(3.0);
                gridSelection.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The star column takes up the free space, and the fixed 32-unit column pins the
                // circle to the right edge.
                gridSelection.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(32) });

                // The background and the tick show when selected, the empty circle when not.
                imageBackground.SetBinding(VisualElement.IsVisibleProperty, "IsSelected");
                Grid.SetColumn(imageBackground, 1);
                // Colours come from dynamic resources, so a change to colorBackgroundDark or
                // colorBackgroundLight in the resources updates rows that are already built.
                imageBackground.SetDynamicResource(ColorizedImage.ColorProperty, "colorBackgroundDark");
                imageBackground.Source = (ImageSource)new ImageResourceExtension { Source = "Shared.Resources.Images.circle_background.png" }.ProvideValue(null);
                imageBackground.HorizontalOptions = LayoutOptions.Fill;
                imageBackground.VerticalOptions = LayoutOptions.Start;
                imageBackground.InputTransparent = true;
                gridSelection.Children.Add(imageBackground);

                // The empty circle binds to IsNotSelected, a separate property rather than a
                // converter. The item must keep it as the opposite of IsSelected, or both states
                // could show at once or neither would.
                imageUnchecked.SetBinding(VisualElement.IsVisibleProperty, "IsNotSelected");
                Grid.SetColumn(imageUnchecked, 1);
                imageUnchecked.SetDynamicResource(ColorizedImage.ColorProperty, "colorBackgroundLight");
                imageUnchecked.Source = (ImageSource)new ImageResourceExtension { Source = "Shared.Resources.Images.circle_empty.png" }.ProvideValue(null);
                imageUnchecked.HorizontalOptions = LayoutOptions.Fill;
                imageUnchecked.VerticalOptions = LayoutOptions.Start;
                imageUnchecked.InputTransparent = true;
                gridSelection.Children.Add(imageUnchecked);

                imageChecked.SetBinding(VisualElement.IsVisibleProperty, "IsSelected");
                Grid.SetColumn(imageChecked, 1);
                imageChecked.SetDynamicResource(ColorizedImage.ColorProperty, "colorBackgroundLight");
                imageChecked.Source = (ImageSource)new ImageResourceExtension { Source = "Shared.Resources.Images.circle_done.png" }.ProvideValue(null);
                imageChecked.HorizontalOptions = LayoutOptions.Fill;
                imageChecked.VerticalOptions = LayoutOptions.Start;
                imageChecked.InputTransparent = true;
                gridSelection.Children.Add(imageChecked);

                // The overlay is added after the labels so it is drawn above them in the shared
                // cells.
                gridRow.Children.Add(gridSelection);

                // Separator
                var separator = new BoxView();
                Grid.SetColumnSpan(separator, 1);
                // The separator sits alone in the 1-unit row and is painted through
                // BackgroundColor. End alignment keeps it at the bottom edge of the row.
                Grid.SetRow(separator, 5);
                separator.BackgroundColor = Color.Black;
                separator.VerticalOptions = LayoutOptions.End;
                gridRow.Children.Add(separator);

                // The caller receives the frame as the row's root, and its binding context drives
                // every binding set above.
                frameRow.Content = gridRow;
                return frameRow;
            }
        }
    }
}
