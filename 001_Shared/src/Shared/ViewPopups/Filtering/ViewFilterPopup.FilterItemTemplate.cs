/*
 * Builds in code the row shown for one filter entry in the popup's list: a 48-unit-high,
 * three-column grid wrapped in a ViewCell. The left column shows a back arrow or a selected check,
 * the middle shows the bold description, and the right shows a forward arrow. Each piece appears
 * or hides through bindings to the row's data, so one template serves every entry.
 */
using Rg.Plugins.Popup.Pages;
using Shared.Controls.Images;
using Xamarin.Forms;

namespace Shared.ViewPopups.Filtering
{
	public partial class ViewFilterPopup : PopupPage
	{
		private sealed class FilterItemTemplate
		{
			internal object LoadDataTemplate()
			{
				var column0 = new ColumnDefinition();
				// The outer column widths come from the row's data by binding, so a row can
				// collapse or widen its icon columns.
				column0.SetBinding(ColumnDefinition.WidthProperty, "Column0Width");
				var column1 = new ColumnDefinition
				{
					Width = new GridLength(1.0, GridUnitType.Star),
				};
				var column2 = new ColumnDefinition();
				column2.SetBinding(ColumnDefinition.WidthProperty, "Column2Width");

				var parentArrow = new ColorizedImage
				{
					Source = (ImageSource)new ImageResourceExtension
					{
						Source = "Shared.Resources.Images.arrow_left.png"
					}.ProvideValue(null),
					HorizontalOptions = LayoutOptions.Center,
					Margin = new Thickness(5.0, 0.0, 0.0, 0.0),
				};
				// A dynamic resource lets the arrow's tint follow the colorBackgroundDark resource
				// when it changes at run time.
				parentArrow.SetDynamicResource(ColorizedImage.ColorProperty, "colorBackgroundDark");
				var parentGrid = new Grid
				{
					Children =
					{
						parentArrow,
					},
				};
				Grid.SetColumn(parentGrid, 0);
				parentGrid.SetBinding(VisualElement.IsVisibleProperty, "HasParent");

				var selectedGrid = new Grid
				{
					Children =
					{
						new ColorizedImage
						{
							Source = (ImageSource)new ImageResourceExtension
							{
								Source = "Shared.Resources.Images.circle_done.png"
							}.ProvideValue(null),
							Color = Color.LimeGreen,
							HorizontalOptions = LayoutOptions.Center,
							Margin = new Thickness(5.0, 0.0, 0.0, 0.0),
						},
					},
				};
				// This shares column 0 with the parent arrow. If HasParent and Selected are both
				// true, the check is added later and so draws over the arrow.
				Grid.SetColumn(selectedGrid, 0);
				selectedGrid.SetBinding(VisualElement.IsVisibleProperty, "Selected");

				var descriptionLabel = new Label
				{
					HorizontalTextAlignment = TextAlignment.Start,
					BackgroundColor = Color.Transparent,
					VerticalTextAlignment = TextAlignment.Center,
					TextColor = Color.Black,
					FontSize = 14.0,
					Margin = new Thickness(6.0, 0.0, 0.0, 0.0),
					FontAttributes = FontAttributes.Bold,
				};
				descriptionLabel.SetBinding(Label.TextProperty, "Description");
				Grid.SetColumn(descriptionLabel, 1);

				var childArrow = new ColorizedImage
				{
					Source = (ImageSource)new ImageResourceExtension
					{
						Source = "Shared.Resources.Images.arrow_right.png"
					}.ProvideValue(null),
					HorizontalOptions = LayoutOptions.Center,
					Margin = new Thickness(0.0, 0.0, 5.0, 0.0),
				};
				childArrow.SetDynamicResource(ColorizedImage.ColorProperty, "colorBackgroundDark");
				var childGrid = new Grid
				{
					Children =
					{
						childArrow,
					},
				};
				Grid.SetColumn(childGrid, 2);
				// The right arrow is shown only when the entry reports children.
				childGrid.SetBinding(VisualElement.IsVisibleProperty, "HasChildren");

				// The fixed 48-unit height gives every row the same size whatever the
				// description's length.
				var rootGrid = new Grid
				{
					HeightRequest = 48.0,
					ColumnDefinitions =
					{
						column0,
						column1,
						column2,
					},
					Children =
					{
						parentGrid,
						selectedGrid,
						descriptionLabel,
						childGrid,
					},
				};

				var rootCell = new ViewCell
				{
					View = rootGrid,
				};
				// The cell is returned as object, so callers must cast it to use it as a ViewCell.
				return rootCell;
			}
		}
	}
}
