/*
 * Runs an order's dashboard screen. The constructor reads the order's parameters and sorts its
 * dashboard items into carousel, grid and bottom sections. Grid buttons go directly into the
 * supplied Grid, and the other two sections go into bound collections. Taps from grid buttons,
 * carousel and bottom cells, slideout entries, the cart icon and the initial action are routed
 * into itemTappedMethod. That method checks connectivity, logs the tap, shows any configured
 * message and then dispatches on the item's action string. ViewAppearing refreshes counts, badges
 * and the header each time the page shows, and runs link or initial actions only on first
 * appearance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Shared.AppLinking;
using Shared.Commands;
using Shared.Connectivity;
using Shared.Controls.Buttons;
using Shared.Controls.Panels;
using Shared.Controls.Pages;
using Shared.Dashboard;
using Shared.Delegates;
using Shared.Extensions;
using Shared.FTNI;
using Shared.Helpers;
using Shared.Helpers.Offline;
using Shared.Helpers.Printing;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Containers;
using Shared.Ordering.Elements;
using Shared.Ordering.Factories;
using Shared.Ordering.Headers;
using Shared.Ordering.Helpers;
using Shared.Resources;
using Shared.Serializers;
using Shared.Setup;
using Shared.Setup.Config;
using Shared.StaticConfig;
using Shared.ViewCellModels.Dashboards;
using Shared.ViewModels.Base;
using Shared.ViewPopups.Help;
using Shared.ViewPopups.Scanners;
using Shared.Views.Categories;
using Shared.Views.Dashboards;
using Shared.Views.FTNI;
using Shared.Views.Help;
using Shared.Views.Instructions;
using Shared.Views.Items;
using Shared.Views.Ordering.Factories;
using Shared.Views.Printing;
using Shared.Views.Sending;
using Shared.Views.Totals;
using Shared.Views.Web;
using Shared.WebApi;
using Shared.WebApi.Objects;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace Shared.ViewModels.Dashboards
{
    public class OrderDashboardViewModel : BaseViewModel
    {
		/// <summary>
		/// Set by populateDashboardButtons. While false, CarouselRowHeight returns 1 instead of
		/// measuring CarouselItems.
		/// </summary>
		private bool hasCarouselItems;
		private bool hasBottomItems;
		/// <summary>
		/// Backing field for EnableAutoPlay. ViewAppearing turns it on, and most handlers that push
		/// another page turn it off first.
		/// </summary>
		private bool enableAutoPlay;
		/// <summary>
		/// The order every member reads from. delete sets it to null, and ViewAppearing replaces it
		/// with order.NewInstance() when it has been marked deleted.
		/// </summary>
		private Order order = null;
		/// <summary>
		/// Grid supplied by the view. populateDashboardButtons fills its children and row
		/// definitions and expects its Parent to be a ScrollView.
		/// </summary>
		private Grid gridButtons;
		/// <summary>
		/// Built once in the constructor from the order's parameters. It is separate from
		/// order.ParameterReader, which showCart may replace after refreshing parameters.
		/// </summary>
		private ParameterReader parameterReader = null;
		/// <summary>
		/// Parent view id passed to the constructor. Only grid items whose ParentId equals it are
		/// shown, and a non-empty value makes BackMethod pop a single page.
		/// </summary>
		private string currentViewId;
		/// <summary>
		/// When non-null, the first appearance follows the link instead of running the
		/// InitialItemsAction parameter.
		/// </summary>
		private AppLinkProperties linkProperties = null;

		protected OrderHeaderHelper header = null;

		/// <summary>
		/// Display width minus a fixed 60-unit margin; for example, a 400-wide display gives 340.
		/// </summary>
		public double CarouselItemWidth
		{
			get
			{
				var width = Xamarin.Forms.DependencyService.Get<Shared.ServiceInterfaces.IDevice>().DisplayWidth;
				return width - 60;
			}
		}

		/// <summary>
		/// Tallest carousel cell plus 20 padding; for example, heights 120 and 150 give 170. With
		/// no carousel items it returns 1 rather than 0.
		/// </summary>
		public double CarouselRowHeight
		{
			get
			{
				if (hasCarouselItems == true)
				{
					return CarouselItems.Max(x => x.Height) + 20;
				}
				
				return 1;
			}
		}

		public double BottomItemWidth
		{
			get
			{
				var width = Xamarin.Forms.DependencyService.Get<Shared.ServiceInterfaces.IDevice>().DisplayWidth;
				return width - 60;
			}
		}

		/// <summary>
		/// Tallest bottom cell plus 20 padding plus the bottom title's height. For example, a
		/// tallest cell of 100 and a title height of 30 give 150, and an empty title adds 0.
		/// </summary>
		public double BottomRowHeight
		{
			get
			{
				if (hasBottomItems == true)
				{
					return BottomItems.Max(x => x.Height) + 20 + BottomTitleParameterHeight;
				}

				return 1;
			}
		}

		/// <summary>
		/// Raises PropertyChanged only when the value actually changes.
		/// </summary>
		public bool EnableAutoPlay 
		{
			get
			{
				return enableAutoPlay;
			}
			set 
			{
				if (enableAutoPlay != value)
				{
					enableAutoPlay = value;
					NotifyPropertyChanged();
				}
			}
		}

		public virtual double CarouselTileSize
		{
			get { return App.ScreenWidth; }
		}

		public Color BackgroundColor
		{
			get
			{
				return parameterReader.DashboardBackcolor;
			}
		}

		public bool HasItemsOnOrder
		{
			get
			{
				if (ItemsOnOrder > 0)
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Counts only lines not marked Deleted. It is zero when there is no order, for example
		/// after delete.
		/// </summary>
		public int ItemsOnOrder
		{
			get
			{
				if (order == null)
				{
					return 0;
				}

				return order.All().Where(x => x.Deleted == false).Count();
			}
		}

		/// <summary>
		/// Sums the quantities of non-deleted lines, then truncates the total to int; for example,
		/// 1.5 and 2 give 3.
		/// </summary>
		public int QuantityInOrder
		{
			get
			{
				if (order == null)
				{
					return 0;
				}

				return (int)order.All().Where(x => x.Deleted == false).Sum(x => x.Qty);
			}
		}

		/// <summary>
		/// Line count, then total quantity; for example, 3 lines with quantities summing to 7 give
		/// "3 / 7".
		/// </summary>
		public string CartItemString 
		{
			get
			{
				return ItemsOnOrder.ToString() + " / " + QuantityInOrder.ToString();
			}
		}

		public ObservableCollection<DashboardViewCellModel> CarouselItems { get; set; } = new ObservableCollection<DashboardViewCellModel>();
		public ObservableCollection<DashboardViewCellModel> Items { get; set; } = new ObservableCollection<DashboardViewCellModel>();
		public ObservableCollection<DashboardViewCellModel> BottomItems { get; set; } = new ObservableCollection<DashboardViewCellModel>();

		/// <summary>
		/// These three colors swap between the dark and light resources in offline mode.
		/// SlideoutAction re-raises them through updateCartColors when a menu action toggles that
		/// mode.
		/// </summary>
		public Color CartBackgroundColor
		{
			get
			{
				if (settings.IsOffline)
				{
					return ResourceContainer.Get<Color>("colorBackgroundDark");
				}
				return ResourceContainer.Get<Color>("colorBackgroundLight");
			}
		}

		public Color CountBackgroundColor
		{
			get
			{
				if (settings.IsOffline)
				{
					return ResourceContainer.Get<Color>("fontLight");
				}
				return ResourceContainer.Get<Color>("fontDark");
			}
		}

		public Color CountFontColor
		{
			get
			{
				if (settings.IsOffline)
				{
					return ResourceContainer.Get<Color>("fontDark");
				}
				return ResourceContainer.Get<Color>("fontLight");
			}
		}

		/// <summary>
		/// The printing and print setup handlers cast this back to Order.
		/// </summary>
		public override object PrintableObject
		{
			get { return order; }
		}

		/// <summary>
		/// A non-empty Dash3BarOptions parameter replaces the default menu entirely. It is split on
		/// commas, and each entry is split on colons into text and action. For example,
		/// "Cart:cart,Help" gives ("Cart", "cart") and ("Help", ""). For "a:b:c" the action is only
		/// "b".
		/// </summary>
		public override ObservableCollection<HamburgerMenuItem> HamburgerMenuItems
		{
			get
			{
				ObservableCollection<HamburgerMenuItem> hamburgerMenuItems = new ObservableCollection<HamburgerMenuItem>();
				string menuParam = order.ParameterReader.Dash3BarOptions;

				if (string.IsNullOrEmpty(menuParam) == true)
				{
					//Default items
					hamburgerMenuItems.Add(new HamburgerMenuItem("HOME", ""));

					if (order != null)
					{
						// Matches the section name exactly, including case. Each slideout item's
						// Text becomes a menu entry, and SlideoutAction maps that text back to the
						// item. The blank entries around them act as separators.
						List<DashboardItem> slideoutItems = order.DashboardItems.FindAll(x => x.Section == "slideout");
						if (slideoutItems.Count > 0)
						{
							hamburgerMenuItems.Add(new HamburgerMenuItem("", ""));
							foreach (DashboardItem item in slideoutItems)
							{
								hamburgerMenuItems.Add(new HamburgerMenuItem(item.Text, ""));
							}
							hamburgerMenuItems.Add(new HamburgerMenuItem("", ""));
						}
						else 
						{
							// With no slideout items, a single blank entry still separates HOME
							// from the rest of the menu.
							hamburgerMenuItems.Add(new HamburgerMenuItem("", ""));
						}
					}

					hamburgerMenuItems.AddRange(OfflineOptionHelper.GetHamburgerMenuItems(settings));

					hamburgerMenuItems.Add(new HamburgerMenuItem("USER SETUP", ""));
					hamburgerMenuItems.Add(new HamburgerMenuItem("HELP", ""));
					hamburgerMenuItems.Add(new HamburgerMenuItem("REPORT A PROBLEM", ""));

					SettingsReader settingsReader = new SettingsReader(settings);
					// Only when version checks are enabled, and behind its own separator.
					if (settingsReader.VersionCheckEnabled)
					{
						hamburgerMenuItems.Add(new HamburgerMenuItem("", ""));
						hamburgerMenuItems.Add(new HamburgerMenuItem("CHECK FOR UPDATE", ""));
					}
				}
				else 
				{
					var parameters = menuParam.Split(',');
					foreach (string param in parameters)
					{
						var text = "";
						var action = "";

						// An entry with no colon becomes text with an empty action.
						if (param.Contains(':') == true)
						{
							text = param.Split(':')[0];
							action = param.Split(':')[1];
						}
						else
						{
							text = param;
						}

						hamburgerMenuItems.Add(new HamburgerMenuItem(text, action));
					}
				}

				return hamburgerMenuItems;
			}
		}

		/// <summary>
		/// Zero when the title has no text, so an unused title adds nothing to BottomRowHeight.
		/// </summary>
		public double BottomTitleParameterHeight
		{
			get
			{
				if (string.IsNullOrEmpty(BottomTitleParameters.Text) == true)
				{
					return 0;
				}

				return BottomTitleParameters.Height;
			}
		}

		/// <summary>
		/// Parsed from the BottomCarouselTitle JSON on every read. A parse exception or a null
		/// result falls back to a default VisualParameters, so callers never get null.
		/// </summary>
		public DashboardItem.VisualParameters BottomTitleParameters
		{
			get
			{
				DashboardItem.VisualParameters bottomTitleParameters = null;

				try
				{
					bottomTitleParameters = JSON.Deserialize<DashboardItem.VisualParameters>(order.ParameterReader.BottomCarouselTitle);
				}
				catch { }

				if (bottomTitleParameters == null)
				{
					bottomTitleParameters = new DashboardItem.VisualParameters();
				}

				return bottomTitleParameters;
			}
		}

		public TapCommand ItemTappedCommand 
		{ 
			get; 
			set; 
		}

		public TapCommand CartCommand
        {
			get;
			set;
        }
		#region Header
		/// <summary>
		/// Uses the name of the last customer in the order's list, or falls back to the base header
		/// when there is no order or no customer.
		/// </summary>
		public override string PrimaryHeaderDisplayString
		{
			get
			{
				if (order != null && order.Customers.Count > 0)
				{
					return order.Customers.Last().Name;
				}

				return base.PrimaryHeaderDisplayString;
			}
		}

		/// <summary>
		/// Precedence is: "DASHBOARD" without an order, then the custom header when one is
		/// configured, then the DashHeader parameter upper-cased, then the order's type header.
		/// </summary>
		public override string SecondaryHeaderDisplayString
		{
			get
			{
				if (order == null)
				{
					return "DASHBOARD";
				}

				OrderHeaderHelper helper = new OrderHeaderHelper(order);

				if (parameterReader.HasCustomHeader == true)
				{
					return helper.CustomHeader;
				}

				string header = parameterReader.DashHeader;

				if (string.IsNullOrEmpty(header) == false)
				{
					return header.ToUpper();
				}

				return new OrderHeaderHelper(order).TypeHeader;
			}
		}
		#endregion

		/// <summary>
		/// order must be non-null because its parameters are read immediately. The commands are
		/// created before populateDashboardButtons because the cells and buttons it builds take
		/// ItemTappedCommand. That method is async void: its grid and collection filling finishes
		/// before the constructor returns, while its property notifications follow the awaited
		/// scroll.
		/// </summary>
		public OrderDashboardViewModel(INavigation navigation, Grid gridButtons, AppLinkProperties linkProperties, Order order, string parentView) : base(navigation) 
		{
			currentViewId = parentView;
			this.gridButtons = gridButtons;
			parameterReader = new ParameterReader(order.Parameters);
			this.linkProperties = linkProperties;

			this.order = order;

			ItemTappedCommand = new TapCommand(itemTappedMethod, 1000);
			CartCommand = new TapCommand(cartMethod, 1000);

			populateDashboardButtons(order.DashboardItems);
		}

		public override async Task BeforeHomeAction() 
		{
		}

		/// <summary>
		/// A sub-dashboard (non-empty parent view id), or a dashboard opened on top of
		/// ActiveDashboardViewV2, pops one page. Anything else returns to the navigation root.
		/// </summary>
		public override void BackMethod()
		{
			if (string.IsNullOrEmpty(currentViewId) == false)
			{
				navigation.PopAsync(false);
			}
			else if (navigation.NavigationStack.Count >= 2 && navigation.NavigationStack[navigation.NavigationStack.Count - 2] is ActiveDashboardViewV2)
			{
				navigation.PopAsync(false);
			}
			else 
			{
				navigation.PopToRootAsync(false);
			}
		}

		/// <summary>
		/// An order that has already been sent closes the dashboard at once, before anything else
		/// runs.
		/// </summary>
		public override async void ViewAppearing(bool firstAppearance)
		{
			if (order != null && order.Sent == true)
			{
				BackMethod();
				return;
			}

			// A deleted order is swapped for a fresh instance so the dashboard keeps working on a
			// new cart.
			if (order.Deleted == true)
			{
				order = order.NewInstance();

			}

			EnableAutoPlay = true;
			base.ViewAppearing(firstAppearance);

			// Cart count and header may have changed on pages pushed from here, so they are
			// re-raised on every appearance.
			NotifyPropertyChanged("HasItemsOnOrder");
			NotifyPropertyChanged("CartItemString");
			NotifyPropertyChanged("SecondaryHeaderDisplayString");

			// Grid button badges are recomputed for the same reason.
			refreshDashboardButtonTotals();

			if (firstAppearance == true)
			{
				if (linkProperties != null)
				{
					// Only the "additem" link type is handled. Any other type does nothing, and it
					// also skips the initial items action.
					if (linkProperties.Type == "additem")
					{
						await ShowWaitScreen("loading cart...");

						var orderView = OrderViewFactory.Create(order, linkProperties);
						await navigation.PushAsync(orderView, false);

						HideWaitScreen();
					}
				}
				else 
				{
					// The InitialItemsAction parameter runs once, as if a dashboard item with that
					// action had been tapped, so it goes through the same connectivity check,
					// logging and message flow.
					string initialItemsAction = parameterReader.InitialItemsAction;

					if (string.IsNullOrEmpty(initialItemsAction) == false)
					{
						DashboardViewCellModel viewCellModel = new DashboardViewCellModel(new DashboardItem() { Action = initialItemsAction });
						itemTappedMethod(viewCellModel);
					}
				}
			}

			autoCheckForUpdates();
		}

		/// <summary>
		/// Prompts at most once per 24 hours, measured against a static timestamp shared by all
		/// dashboards. The timestamp is written before the check starts; for example, an alert 10
		/// hours ago makes this return early.
		/// </summary>
		private void autoCheckForUpdates()
		{
			var reader = new SettingsReader(settings);
			if (reader.VersionCheckEnabled == false)
			{
				return;
			}

			if (DateTime.Now.Subtract(Data.Statics.LastVersionAlert).TotalHours < 24)
			{
				return;
			}

			Data.Statics.LastVersionAlert = DateTime.Now;
			CheckForApplicationUpdate(true);
		}

		/// <summary>
		/// Menu text matching a dashboard item's Text, first match first, runs that item as a tap.
		/// Other text goes to the base handler. If that call flipped offline mode, the cart colors
		/// are re-notified.
		/// </summary>
		public override async Task SlideoutAction(object obj)
        {
			string text = obj?.ToString() ?? "";
			var dashboardItem = order.DashboardItems.FirstOrDefault(x => x.Text == text);
			if (dashboardItem != null)
            {
				var viewCellModel = new DashboardViewCellModel(dashboardItem);
				itemTappedMethod(viewCellModel);
            }
			else 
			{
				var wasOffline = settings.IsOffline;

				await base.SlideoutAction(obj);

				if (wasOffline != settings.IsOffline)
				{
					updateCartColors();
				}
			}
        }

		private void updateCartColors()
		{
			NotifyPropertyChanged("CartBackgroundColor");
			NotifyPropertyChanged("CountBackgroundColor");
			NotifyPropertyChanged("CountFontColor");
		}
		#region Button Actions

		/// <summary>
		/// Central dispatcher for every dashboard action. It stops on a null argument or a failed
		/// connectivity check. It logs the tap before any message, and a cancelled message stops
		/// it. The action is compared lower-cased, and an unrecognized action does nothing.
		/// </summary>
		private async void itemTappedMethod(object obj)
		{
			if (obj == null)
			{
				return;
			}

			bool connected = await ConnectionV2.AssessAndAlert(true, false, true);
			if (connected == false)
			{
				return;
			}

			var viewCellModel = obj as DashboardViewCellModel;
			DashboardItem item = viewCellModel.Item;
			order.LogButton(item.GetLogId());

			// False only when the item's message has a cancel button and the user picked it.
			var proceed = await handleDashboardItemMessage(item);
			if (proceed == false)
			{
				return;
			}

			switch (item.Action.ToLower()) 
			{
				// Opens a nested dashboard on the same order, using the item's Id as its view id,
				// so only grid items with that ParentId appear there.
				case "sub-dash":
					var orderDashboardView = new OrderDashboardView(order, null, item.DashboardParameters.Id);
					await navigation.PushAsync(orderDashboardView, false);
					break;
				case "launchapp":
					DependencyService.Get<Shared.ServiceInterfaces.IDevice>().LaunchApp(item.DashboardParameters.PackageName);
					break;
				case "ftni-invoices":
					var invoiceListView = new FTNIInvoiceListView(order);
					await navigation.PushAsync(invoiceListView, false);
					break;
				case "ftni-paymethods":
					var paymentMethodsView = new FTNIPaymentListView(order, null);
					await navigation.PushAsync(paymentMethodsView, false);
					break;
				case "ftni-connect":
					await ShowWaitScreen("validating FTNI connection...");

					// The session is reset before validating, so each tap re-validates from
					// scratch using the first customer's number.
					FTNISession.Reset();
					await FTNISession.Validate(parameterReader.FTNIUsername, parameterReader.FTNIPassword, parameterReader.FTNIUrl, order.Customers.First().Number);

					await HideWaitScreen();
					break;
				case "back":
					BackMethod();
					break;
				case "cart":
					showCart(false);
					break;
				// "cart" and "scan" open the same order view and differ only in the camera popup
				// parameter that showCart writes.
				case "scan":
					showCart(true);
					break;
				case "send":
					showSend();
					break;
				case "meta":
					showMeta(item);
					break;
				case "totals":
					showTotals();
					break;
				case "browse":
					browseItems(item);
					break;
				case "items":
					showItems(item);
					break;
				case "search":
					showSearch();
					break;
				case "list":
					showCategories(item);
					break;
				case "delete":
					delete();
					break;
				case "printtags":
					// Tag printing needs a configured label format; without one the tap does
					// nothing.
					if (settings.Bluetooth.LabelFormat == null)
					{
						break;
					}

					var printOrder = PrintableObject as Order;

					await ShowWaitScreen("printing labels...");

					string printerName = settings.Bluetooth.PrinterName;
					// On iOS the printer is reached by its address instead of its name.
					if (Device.RuntimePlatform == "iOS")
					{
						printerName = settings.Bluetooth.PrinterAddress;
					}

					// Defaults to 800 ms between sends. It uses the order's PrintingDelayMillis
					// when reading that succeeds, and any exception keeps the default.
					var waitMilli = 800;
					try
					{
						var reader = new ParameterReader(printOrder.Parameters);
						waitMilli = reader.PrintingDelayMillis;
					}
					catch { }

					// Prints a label for each line that passes CanPrintTag. The first send failure
					// hides the wait screen, shows the error and abandons the rest. Lines already
					// sent stay marked Printed and saved.
					foreach (Item orderItem in printOrder.All())
					{
						var helper = new PrintHelper(orderItem);

						if (helper.CanPrintTag() == true)
						{
							string labelText = settings.Bluetooth.LabelFormat.Construct(orderItem);

							try
							{
								await DependencyService.Get<Shared.ServiceInterfaces.IBluetooth>().SendData(printerName, labelText, waitMilli);
							}
							catch (Exception ex)
							{
								await HideWaitScreen();
								await DisplayAlert("Printing Failed", ex.Message, "Okay");
								return;
							}
							// Records which label format was used, then persists the line so the
							// printed state survives.
							orderItem.PrintedLabel = settings.Bluetooth.LabelFormat.Name;
							orderItem.Printed = true;
							orderItem.Save(true);
						}
					}

					await HideWaitScreen();
					break;
				case "printreceipt":
					if (settings.Bluetooth.ReceiptFormat == null)
					{
						break;
					}

					var receiptOrder = PrintableObject as Order;

					await ShowWaitScreen("printing receipt...");

					string receipt = settings.Bluetooth.ReceiptFormat.Construct(receiptOrder, null);

					// Receipts default to a 5000 ms delay, overridden by
					// PrintingReceiptDelayMillis when reading it succeeds.
					var waitReceiptMilli = 5000;
					try
					{
						var reader = new ParameterReader(receiptOrder.Parameters);
						waitReceiptMilli = reader.PrintingReceiptDelayMillis;
					}
					catch { }

					try
					{
						await DependencyService.Get<Shared.ServiceInterfaces.IBluetooth>().SendData(settings.Bluetooth.PrinterName, receipt, waitReceiptMilli);
					}
					catch (Exception ex)
					{
						await HideWaitScreen();
						await DisplayAlert("Printing Failed", ex.Message, "Okay");
						return;
					}
					await HideWaitScreen();

					break;
				case "printsetup":
					var printSetupView = new PrintSetupView(PrintableObject as Order);
					navigation.PushAsync(printSetupView, false);
					break;
				case "pdf":
					var pdfViewer = new WebPDFView(item.DashboardParameters.Url);
					navigation.PushAsync(pdfViewer, false);
					break;
				case "html":
					// Without parameters there is no URL to show, so the tap is ignored.
					if (item.DashboardParameters == null)
					{
						break;
					}
					var popup = new ButtonHelpPopup(item.DashboardParameters.Url);
					PopupNavigation.Instance.PushAsync(popup, false);
					break;
				case "help":
					help();
					break;
				case "camerasetup":
					var cameraConfig = new CameraConfig(order);
					navigation.PushAsync(cameraConfig, false);
					break;
				case "updatecheck":
					CheckForApplicationUpdate(false);
					break;
				case "updatepage":
					var config = new DeviceVersion(settings);
					config.ShowUpdatePage();
					break;
			}
		}

		/// <summary>
		/// Returns whether the tapped action should continue. Messages appear only when MessageBody
		/// is set. With no cancel text the message is informational and always continues. If
		/// MessageDismiss is set, the second button "Don't show again" stores a "dash_" plus Text
		/// flag that suppresses the message afterwards. With cancel text, choosing it returns
		/// false.
		/// </summary>
		private async Task<bool> handleDashboardItemMessage(DashboardItem item)
        {
			bool proceed = true;

			if (item.DashboardParameters != null && string.IsNullOrEmpty(item.DashboardParameters.MessageBody) == false)
			{
				if (string.IsNullOrEmpty(item.DashboardParameters.MessageCancel) == true)
				{
					if (item.DashboardParameters.MessageDismiss == true)
					{
						var flag = "dash_" + item.Text;
						if (Data.Flags.Has(flag) == false)
						{
							if (await DisplayAlert(item.DashboardParameters.MessageTitle, item.DashboardParameters.MessageBody, item.DashboardParameters.MessageOkay, "Don't show again") == false)
							{
								Data.Flags.Set(flag);
							}
						}
					}
					else 
					{
						await DisplayAlert(item.DashboardParameters.MessageTitle, item.DashboardParameters.MessageBody, item.DashboardParameters.MessageOkay);
					}
				}
				else 
				{
					proceed = await DisplayAlert(item.DashboardParameters.MessageTitle, item.DashboardParameters.MessageBody, item.DashboardParameters.MessageOkay, item.DashboardParameters.MessageCancel);
				}
			}

			return proceed;
		}

		public void ShowCart()
		{
		}

		/// <summary>
		/// With no DashCartAction the plain cart opens directly. Otherwise a synthetic item
		/// carrying that action and DashCartParameters goes through itemTappedMethod like any other
		/// tap.
		/// </summary>
		private void cartMethod()
		{
			string cartAction = parameterReader.DashCartAction;
			if (string.IsNullOrEmpty(cartAction) == true)
			{
				showCart(false);
				return;
			}

			string cartParameters = parameterReader.DashCartParameters;

			var viewCellModel = new DashboardViewCellModel(new DashboardItem() { Action = cartAction, Parameters = cartParameters });
			itemTappedMethod(viewCellModel);
		}

		private async void help()
		{
			var pageHelp = new PageHelpView("DASHBOARD");
			await navigation.PushAsync(pageHelp, false);
		}

		/// <summary>
		/// When parameters are updatable, fresh parameters, totals, startups, shortcuts, dashboard
		/// items, filters and sorts are fetched and saved into the order before the cart opens. The
		/// dashboard's own grid is not rebuilt from the new items.
		/// </summary>
		private async void showCart(bool showCamera)
		{
			if (order.ParameterReader.UpdatableParams == true)
			{
				await ShowWaitScreen("Updating parameters...");
				var orderService = new WebApiOrder(settings);
				var parameterResponse = await orderService.Parameters(settings.User, order.Customers, order.Types);
				order.Parameters = parameterResponse.Parameters;
				order.Totals = parameterResponse.Totals;
				order.Startups = parameterResponse.Startups;
				order.Shortcuts = parameterResponse.Shortcuts;
				order.DashboardItems = parameterResponse.DashboardItems;
				order.Filters = parameterResponse.Filters;
				order.Sorts = parameterResponse.Sorts;
				order.ParameterReader = new ParameterReader(order.Parameters);
				order.Save(true);

				HideWaitScreen();
			}

			await ShowWaitScreen("loading cart...");

			// The key is matched case-insensitively and added if missing. Its value, "1" or "0",
			// is set on every call and is stored in the order's parameters before the order view
			// is created.
			var parameter = order.Parameters.FirstOrDefault(x => x.Key.ToLower() == "camera popup");
			if (parameter == null)
			{
				parameter = new Parameter { Key = "camera popup" };
				order.Parameters.Add(parameter);
			}

			if (showCamera == true)
			{
				parameter.Value = "1";
			}
			else
			{
				parameter.Value = "0";
			}

			var orderView = OrderViewFactory.Create(order);
			await navigation.PushAsync(orderView, false);

			HideWaitScreen();
		}

		/// <summary>
		/// The item's category ids are sent as browse keywords. Nothing is pushed when the response
		/// or its BrowsableItems is null, and the wait screen is hidden either way.
		/// </summary>
		private async void browseItems(DashboardItem item)
		{
			EnableAutoPlay = false;

			await ShowWaitScreen("retrieving items...");

			BrowseRequestParameters parameters = new BrowseRequestParameters();
			parameters.Keywords = new List<string>(item.DashboardParameters.Category);

			var itemService = new WebApiItem(settings);
			var itemResponse = await itemService.Browse(settings.User, order, parameters);

			if (itemResponse != null && itemResponse.BrowsableItems != null)
			{
				var itemListView = new ItemBrowseView(order, itemResponse.BrowsableItems);
				await navigation.PushAsync(itemListView, false);
			}

			await HideWaitScreen();
		}

		/// <summary>
		/// Searches with a filter built from the item's category ids and opens the list on the last
		/// of them. For example, ids ["A", "B"] filter by both ids and open on category B.
		/// </summary>
		private async void showItems(DashboardItem item)
		{
			EnableAutoPlay = false;

			await ShowWaitScreen("retrieving items...");

			List<Category> categories = new List<Category>();

			if (item.DashboardParameters != null)
			{
				foreach (string catId in item.DashboardParameters.Category)
				{
					categories.Add(new Category(catId));
				}
			}

			// The list opens on the last category id, so an item without one opens nothing.
			if (categories.Count == 0)
			{
				await HideWaitScreen();
				return;
			}

			Filter filter = new Filter(categories);

			var itemService = new WebApiItem(settings);
			var itemResponse = await itemService.Search(settings.User, order, filter, "");

			var orderListView = ItemListViewFactory.Category(order, categories.Last(), filter, itemResponse.ItemSetDisplay, itemResponse.ItemDetails, null, null, true, true, true);
			await navigation.PushAsync(orderListView, false);

			await HideWaitScreen();
		}

		/// <summary>
		/// The BrowseSearch parameter chooses between the browse-style and the list-style search
		/// page.
		/// </summary>
		private async void showSearch()
		{
			EnableAutoPlay = false;

			if (order.ParameterReader.BrowseSearch == true)
			{
				var itemListView = new ItemBrowseSearchView(order);
				await navigation.PushAsync(itemListView);
			}
			else 
			{
				var itemListView = new SearchItemListView(order);
				await navigation.PushAsync(itemListView);
			}
		}

		/// <summary>
		/// An item without parameters sends an empty category list to the category service, and the
		/// resulting view is still pushed.
		/// </summary>
		private async void showCategories(DashboardItem item)
		{
			EnableAutoPlay = false;

			await ShowWaitScreen("retrieving categories...");

			List<Category> categories = new List<Category>();

			if (item.DashboardParameters != null)
			{
				foreach(string catId in item.DashboardParameters.Category)
				{
					categories.Add(new Category(catId));
				}
			}

			var categoryService = new WebApiCategory(settings);
			var categoryResponse = await categoryService.Get(settings.User, order, categories);

			var orderCategoryView = new OrderCategoryView(order, categoryResponse.CategorySet, categoryResponse.Categories, categories);
			await navigation.PushAsync(orderCategoryView, false);

			await HideWaitScreen();
		}

		/// <summary>
		/// Does nothing for an empty cart. An incomplete order shows an alert instead, where "View
		/// Cart" opens the cart and "Okay" just closes it.
		/// </summary>
		private async void showSend()
		{
			if (ItemsOnOrder <= 0)
			{
				return;
			}

			if (order.Incomplete == true)
			{
				var message = "This order cannot be sent until all requirements are met.\r\n\r\n";
				message += "Please review your order instructions for alerts and check for any items flagged in red.";

				if (await DisplayAlert("Missing Requirements", message, "View Cart", "Okay") == true)
				{
					showCart(false);
				}

				return;
			}

			EnableAutoPlay = false;

			var sendSingleView = new SendSingleView(order, onBackFromSend, false);
			await navigation.PushAsync(sendSingleView, false);
		}

		private void onBackFromSend()
        {
        }

		private async void showTotals()
		{
			EnableAutoPlay = false;
			OrderTotalView orderTotalView = new OrderTotalView(order, null);
			await navigation.PushAsync(orderTotalView, false);
		}

		/// <summary>
		/// An empty MetaKey opens the full instruction list. Otherwise the instruction with that
		/// Key opens on its own page. A missing instruction, or a null factory result, does
		/// nothing.
		/// </summary>
		private async void showMeta(DashboardItem dashboarditem)
		{
			string metaKey = "";
			if (dashboarditem.DashboardParameters != null)
			{
				metaKey = dashboarditem.DashboardParameters.MetaKey;
			}

			if (string.IsNullOrEmpty(metaKey) == true)
			{
				EnableAutoPlay = false;
				InstructionView instructionView = new InstructionView(order);
				await navigation.PushAsync(instructionView, false);
				return;
			}

			var instruction = order.Instructions.FirstOrDefault(x => x.Key == metaKey);
			if (instruction == null)
			{
				return;
			}

			var viewFactory = new InstructionViewFactory();
			var meta = viewFactory.Create(order, instruction, false);
			if (meta != null)
			{
				EnableAutoPlay = false;
				await navigation.PushAsync(meta.Page, false);
			}
		}

		/// <summary>
		/// After confirmation the order is marked deleted, saved and removed from HeaderContainer.
		/// The field is then cleared so members that check for null fall back to their defaults,
		/// and the dashboard navigates back.
		/// </summary>
		private async void delete()
		{
			if (await DisplayAlert("Start Over", "Are you sure you want to start over?  Doing so will remove all items from your cart.", "Yes, start over", "No") == true)
			{
				EnableAutoPlay = false;
				order.Deleted = true;
				order.Save(true);
				HeaderContainer.Remove(order);
				order = null;
				BackMethod();
			}
		}

		/// <summary>
		/// Sections are matched case-insensitively here. Carousel and bottom collections are
		/// replaced only when their section has items. Grid children are cleared on every call, and
		/// DashboardParameters and Display must be set on every grid item.
		/// </summary>
		private async void populateDashboardButtons(List<DashboardItem> dashboardItems)
		{
			var carouselItems = dashboardItems.FindAll(x => x.Section.ToLower() == "carousel");
			if (carouselItems.Count > 0)
			{
				hasCarouselItems = true;
				CarouselItems.Clear();

				foreach (DashboardItem carouselItem in carouselItems)
				{
					var viewCellModel = new DashboardViewCellModel(carouselItem);
					viewCellModel.itemTappedCommand = ItemTappedCommand;
					CarouselItems.Add(viewCellModel);
				}
			}
			else 
			{
				hasCarouselItems = false;
			}

            // Loading Grid Items
            Dictionary<int, double> rowHeightDictionary = new Dictionary<int, double>();

			var gridItems = dashboardItems.FindAll(x => x.Section.ToLower() == "grid");
			gridButtons.Children.Clear();

			foreach (DashboardItem dashboardItem in gridItems)
			{
				var viewCellModel = new DashboardViewCellModel(dashboardItem);

				// A root dashboard passes a null view id, so it matches only items whose ParentId
				// is null.
				if (currentViewId == dashboardItem.DashboardParameters.ParentId)
				{
					View dashboardButton = null;
					if (dashboardItem.DashboardParameters.Display.ToLower() == "custom")
					{
						dashboardButton = new CustomDashboardButton(viewCellModel) { Command = ItemTappedCommand };
					}
					else
					{
						dashboardButton = new DashboardButton()
						{
							BindingContext = viewCellModel,
							Command = ItemTappedCommand,
						};
					}

					gridButtons.Children.Add(dashboardButton);

					Grid.SetRow(dashboardButton, dashboardItem.Row);
					Grid.SetRowSpan(dashboardButton, dashboardItem.RowSpan);
					Grid.SetColumn(dashboardButton, dashboardItem.Column);
					Grid.SetColumnSpan(dashboardButton, dashboardItem.ColumnSpan);

					// Each row gets the height of the tallest item starting in it; for example,
					// heights 80 and 120 in row 0 give 120. Spanned rows get no share of a
					// spanning item's height.
					if (rowHeightDictionary.ContainsKey(dashboardItem.Row) == true)
					{
						rowHeightDictionary[dashboardItem.Row] = Math.Max(rowHeightDictionary[dashboardItem.Row], dashboardItem.Height);
					}
					else
					{
						rowHeightDictionary.Add(dashboardItem.Row, dashboardItem.Height);
					}
				}
			}

			// Row definitions follow the row numbers, so the definition at index n is row n; a row
			// with no button gets a height of 0.
			for (int row = 0; rowHeightDictionary.Count > 0 && row <= rowHeightDictionary.Keys.Max(); row++)
			{
				// For example, row heights {0: 100, 2: 60} add definitions of 100, 0 and 60.
				gridButtons.RowDefinitions.Add(new RowDefinition() { Height = rowHeightDictionary.ContainsKey(row) ? rowHeightDictionary[row] : 0 });
			}

			var bottomItems = dashboardItems.FindAll(x => x.Section.ToLower() == "bottom");
			if (bottomItems.Count > 0)
			{
				hasBottomItems = true;
				BottomItems.Clear();

				foreach (DashboardItem bottomItem in bottomItems)
				{
					var viewCellModel = new DashboardViewCellModel(bottomItem);
					viewCellModel.itemTappedCommand = ItemTappedCommand;
					BottomItems.Add(viewCellModel);
				}
			}
			else 
			{
				hasBottomItems = false;
			}

			// Returns the grid's ScrollView to the top so a refilled grid starts at its first row.
			await (this.gridButtons.Parent as ScrollView).ScrollToAsync(0, 0, false);

			// Raised after the collections are filled so the bound views and row heights
			// re-measure.
			NotifyPropertyChanged("CarouselItems");
			NotifyPropertyChanged("CarouselRowHeight");
			NotifyPropertyChanged("BottomItems");
			NotifyPropertyChanged("BottomRowHeight");
		}

		/// <summary>
		/// Updates badge counts on "items" grid buttons, reading each child's BindingContext as its
		/// cell model. Non-deleted lines match when their first two category ids equal the button's
		/// first two ids, and a missing id compares as "". For example, ["A"] matches lines with
		/// CategoryId1 "A" and an empty CategoryId2.
		/// </summary>
		private void refreshDashboardButtonTotals()
		{
			foreach (View crtView in gridButtons.Children)
			{
				var viewCellModel = crtView.BindingContext as DashboardViewCellModel;
				DashboardItem dashboardItem = viewCellModel.Item;

				if (dashboardItem.Action.ToLower() == "items")
				{
					if (dashboardItem.DashboardParameters != null)
					{
						string cat1 = "";
						string cat2 = "";

						var catArray = dashboardItem.DashboardParameters.Category;
						if (catArray.Length >= 1)
						{
							cat1 = catArray[0];

							if (catArray.Length >= 2)
							{
								cat2 = catArray[1];
							}
						}

						var filterItems = order.All().FindAll(x => x.Deleted == false && x.Details != null &&
											cat1 == x.Details.CategoryId1 &&
											cat2 == x.Details.CategoryId2);

						int itemCount = filterItems.Count();
						int quantitySum = (int)filterItems.Sum(x => x.Qty);

						if (itemCount > 0)
						{
							viewCellModel.ItemCount = itemCount;
							viewCellModel.QuantitySum = quantitySum;
						}
						else
						{
							viewCellModel.ItemCount = 0;
							viewCellModel.QuantitySum = 0;
						}

						// The cell's derived display properties are raised by name because only
						// the counts were set.
						viewCellModel.NotifyPropertyChanged("ItemCountString");
						viewCellModel.NotifyPropertyChanged("HasItems");
					}
				}
            }
		}
        #endregion
    }
}
