/*
 * Builds the dashboard page in code, binding its controls to view-model properties by name.
 */
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.Controls.Panels;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Shared.Views.Dashboards
{
	public partial class ActiveDashboardViewV2 : ELRANEXContentPage
	{
		/// <summary>
		/// Basic and send button bars both sit in grid row 5, so their visibility bindings decide
		/// which one shows.
		/// </summary>
		private void InitializeComponent()
		{
			var header = new HeaderPanel();
			var orderList = new SfListView();
			var backButton = new BackButton();

			var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
			NameScope.SetNameScope(this, nameScope);
			void Register(string name, Element element)
			{
				nameScope.RegisterName(name, element);
				if (element.StyleId == null)
					element.StyleId = name;
			}
			Register("this", this);
			Register("ctlHeader", header);
			Register("lstExisting", orderList);
			Register("btnBack", backButton);

			@this = this;
			ctlHeader = header;
			lstExisting = orderList;
			btnBack = backButton;

			SetBinding(ELRANEXContentPage.BackCommandProperty, new Binding("BackCommand"));
			ShowWaitScreenOnLoad = false;
			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			SetDynamicResource(VisualElement.StyleProperty, "pageStyle");

			var layoutGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
			layoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
			var newEntryRow = new RowDefinition();
			newEntryRow.SetBinding(RowDefinition.HeightProperty, new Binding("NewEntryRowHeight"));
			layoutGrid.RowDefinitions.Add(newEntryRow);
			var dividerRow = new RowDefinition();
			dividerRow.SetBinding(RowDefinition.HeightProperty, new Binding("DividerRowHeight"));
			layoutGrid.RowDefinitions.Add(dividerRow);
			layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			layoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
			layoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });

			header.SetValue(HeaderPanel.SettingsEnabledProperty, true);
			header.SetBinding(HeaderPanel.TopLineProperty, new Binding("PrimaryHeaderDisplayString"));
			header.SetBinding(HeaderPanel.BottomLineProperty, new Binding("SecondaryHeaderDisplayString"));
			header.SetBinding(HeaderPanel.MenuOptionsProperty, new Binding("HamburgerMenuItems"));
			header.SetBinding(HeaderPanel.SlideoutCommandProperty, new Binding("SlideoutCommand"));
			Grid.SetRow(header, 0);
			layoutGrid.Children.Add(header);

			var newEntryFrame = new Frame();
			newEntryFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("AllowNewEntry"));
			Grid.SetRow(newEntryFrame, 1);
			newEntryFrame.BackgroundColor = (Color)Application.Current.Resources["colorBackgroundDark"];
			newEntryFrame.CornerRadius = 9f;
			newEntryFrame.Padding = new Thickness(0);
			newEntryFrame.HasShadow = false;
			newEntryFrame.Margin = new Thickness(9);
			var newEntryTap = new TapGestureRecognizer();
			newEntryTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("NewCommand"));
			newEntryFrame.GestureRecognizers.Add(newEntryTap);

			var newEntryLabel = new Label
			{
				Text = "TAP TO CREATE NEW",
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 24,
				FontAttributes = FontAttributes.Bold
			};
			newEntryLabel.TextColor = (Color)Application.Current.Resources["fontLight"];
			newEntryLabel.InputTransparent = true;
			newEntryFrame.Content = newEntryLabel;
			layoutGrid.Children.Add(newEntryFrame);

			var dividerLabel = new Label();
			dividerLabel.SetBinding(Label.TextProperty, new Binding("DividerText"));
			dividerLabel.BackgroundColor = Color.LightGray;
			Grid.SetRow(dividerLabel, 2);
			dividerLabel.FontAttributes = FontAttributes.Bold;
			dividerLabel.FontSize = 14;
			dividerLabel.TextColor = Color.Black;
			dividerLabel.VerticalOptions = LayoutOptions.Fill;
			dividerLabel.VerticalTextAlignment = TextAlignment.Center;
			dividerLabel.HorizontalOptions = LayoutOptions.Fill;
			dividerLabel.HorizontalTextAlignment = TextAlignment.Center;
			dividerLabel.Margin = new Thickness(0, 0, 0, 0);
			layoutGrid.Children.Add(dividerLabel);

			orderList.BackgroundColor = Color.Transparent;
			Grid.SetRow(orderList, 3);
			orderList.SetValue(SfListView.AutoFitModeProperty, AutoFitMode.Height);
			orderList.SetValue(SfListView.ItemSizeProperty, 101d);
			orderList.SetBinding(SfListView.TapCommandProperty, new Binding("OrderTappedCommand"));
			orderList.SetBinding(SfListView.ItemsSourceProperty, new Binding("Orders"));
			var orderTemplate = new DataTemplate();
			var orderTemplateLoader = new OrderTemplateLoader();
			orderTemplateLoader.parentValues = new object[] { orderTemplate, orderList, layoutGrid, this };
			orderTemplateLoader.root = this;
			((IDataTemplate)orderTemplate).LoadTemplate = orderTemplateLoader.LoadDataTemplate;
			orderList.SetValue(SfListView.ItemTemplateProperty, orderTemplate);
			layoutGrid.Children.Add(orderList);

			var visibleLabel = new Label();
			visibleLabel.SetBinding(Label.TextProperty, new Binding("VisibleText"));
			visibleLabel.BackgroundColor = Color.LightGray;
			Grid.SetRow(visibleLabel, 4);
			visibleLabel.FontAttributes = FontAttributes.Bold;
			visibleLabel.FontSize = 14;
			visibleLabel.TextColor = Color.Black;
			visibleLabel.VerticalOptions = LayoutOptions.Fill;
			visibleLabel.VerticalTextAlignment = TextAlignment.Center;
			visibleLabel.HorizontalOptions = LayoutOptions.Fill;
			visibleLabel.HorizontalTextAlignment = TextAlignment.Center;
			visibleLabel.Margin = new Thickness(0, 0, 0, 0);
			layoutGrid.Children.Add(visibleLabel);

			var footerBackground = new Grid();
			Grid.SetRow(footerBackground, 5);
			footerBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "colorBackgroundDark");
			layoutGrid.Children.Add(footerBackground);

			var basicControls = new Grid();
			Grid.SetRow(basicControls, 5);
			basicControls.SetBinding(VisualElement.IsVisibleProperty, new Binding("BasicControlsVisible"));
			basicControls.SetDynamicResource(VisualElement.BackgroundColorProperty, "colorBackgroundDark");
			basicControls.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
			basicControls.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			basicControls.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

			Grid.SetColumn(backButton, 0);
			backButton.SetBinding(BackButton.CommandProperty, new Binding("BackCommand"));
			basicControls.Children.Add(backButton);

			var toggleButton = new ShortcutButton();
			Grid.SetColumn(toggleButton, 1);
			toggleButton.SetDynamicResource(ShortcutButton.BackColorProperty, "colorBackgroundDark");
			toggleButton.ImageIcon = (ImageSource)new ImageResourceExtension { Source = "Shared.Resources.Images.circle_meta.png" }.ProvideValue(null);
			toggleButton.SetBinding(ShortcutButton.TextProperty, new Binding("ViewToggleText"));
			toggleButton.SetValue(VisualElement.IsVisibleProperty, true);
			toggleButton.SetValue(ShortcutButton.ImagePaddingProperty, new Thickness(0, 5, 0, 0));
			toggleButton.SetValue(ShortcutButton.FontSizeProperty, 10d);
			toggleButton.SetBinding(ShortcutButton.CommandProperty, new Binding("ToggleCommand"));
			basicControls.Children.Add(toggleButton);

			var selectButton = new NavigationButton();
			selectButton.SetDynamicResource(NavigationButton.BackColorProperty, "colorBackgroundDark");
			selectButton.SetValue(NavigationButton.TextProperty, "SELECT TO SEND");
			selectButton.ImageIcon = (ImageSource)new ImageResourceExtension { Source = "Shared.Resources.Images.circle_done.png" }.ProvideValue(null);
			selectButton.SetValue(NavigationButton.ImagePaddingProperty, new Thickness(5));
			selectButton.SetValue(NavigationButton.TextPaddingProperty, new Thickness(0, 0, 3, 0));
			selectButton.SetValue(NavigationButton.HorizontalTextAlignmentProperty, TextAlignment.End);
			selectButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
			selectButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
			selectButton.SetBinding(NavigationButton.CommandProperty, new Binding("SelectCommand"));
			Grid.SetColumn(selectButton, 2);
			basicControls.Children.Add(selectButton);
			layoutGrid.Children.Add(basicControls);

			var sendControls = new Grid();
			Grid.SetRow(sendControls, 5);
			sendControls.SetBinding(VisualElement.IsVisibleProperty, new Binding("SendControlsVisible"));
			sendControls.SetDynamicResource(VisualElement.BackgroundColorProperty, "colorBackgroundDark");
			sendControls.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			sendControls.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			var cancelButton = new NavigationButton();
			cancelButton.SetDynamicResource(NavigationButton.BackColorProperty, "colorBackgroundDark");
			cancelButton.SetValue(NavigationButton.TextProperty, "CANCEL");
			cancelButton.ImageIcon = (ImageSource)new ImageResourceExtension { Source = "Shared.Resources.Images.circle_cancel.png" }.ProvideValue(null);
			cancelButton.SetValue(NavigationButton.TextPaddingProperty, new Thickness(3, 0, 0, 0));
			cancelButton.SetValue(NavigationButton.IconAlignmentProperty, LayoutOptions.Start);
			cancelButton.SetValue(NavigationButton.ImagePaddingProperty, new Thickness(5));
			cancelButton.SetValue(NavigationButton.HorizontalTextAlignmentProperty, TextAlignment.Start);
			cancelButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
			cancelButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
			cancelButton.SetBinding(NavigationButton.CommandProperty, new Binding("CancelCommand"));
			Grid.SetColumn(cancelButton, 0);
			sendControls.Children.Add(cancelButton);

			var sendButton = new NavigationButton();
			sendButton.SetDynamicResource(NavigationButton.BackColorProperty, "colorBackgroundDark");
			sendButton.SetBinding(NavigationButton.TextProperty, new Binding("SendButtonText"));
			sendButton.ImageIcon = (ImageSource)new ImageResourceExtension { Source = "Shared.Resources.Images.circle_send.png" }.ProvideValue(null);
			sendButton.SetValue(NavigationButton.ImagePaddingProperty, new Thickness(5));
			sendButton.SetValue(NavigationButton.TextPaddingProperty, new Thickness(0, 0, 3, 0));
			sendButton.SetValue(NavigationButton.HorizontalTextAlignmentProperty, TextAlignment.End);
			sendButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
			sendButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
			sendButton.SetBinding(NavigationButton.CommandProperty, new Binding("SendCommand"));
			Grid.SetColumn(sendButton, 1);
			sendControls.Children.Add(sendButton);
			layoutGrid.Children.Add(sendControls);

			Content = layoutGrid;
		}
	}
}
