/*
 * Builds the home screen's list of saved headers and routes taps and menu actions from it. On each
 * appearance it repopulates the shared header container and skips deleted headers. For the
 * "Imperial" application it also skips sent headers whose first type is MIL or SUR. Each remaining
 * header is wrapped in an AR or order cell model that shares the tap command and gets a delete
 * callback. A tapped cell goes to a customizer's starter when one is returned, otherwise to a
 * starter chosen by header kind.
 */
using IxvoNix.DTO.Responses;
using Shared.Commands;
using Shared.Controls.Panels;
using Shared.Customization;
using Shared.Data;
using Shared.Extensions;
using Shared.Helpers.Offline;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Containers;
using Shared.Ordering.Creators;
using Shared.Ordering.Headers;
using Shared.Ordering.Headers.Architects;
using Shared.Ordering.Headers.Base;
using Shared.Ordering.Starters;
using Shared.ServiceInterfaces;
using Shared.Setup;
using Shared.ViewCellModels.Headers;
using Shared.Views.Sending;
using Shared.WebApi;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Shared.Delegates.Delegates;

namespace Shared.ViewModels.Headers
{
  public class HeaderViewModel : Base.BaseViewModel
  {
    /// <summary>
    /// Created once in the constructor. The menu, the update check and the offline check all read
    /// it.
    /// </summary>
    SettingsReader settingsReader = null;
    DateTime lastConnectivityCheck;

    //Properties
    public ObservableCollection<HeaderViewCellModel> Headers { get; set; } = new ObservableCollection<HeaderViewCellModel>();
    public bool HeadersExist { get => Headers.Count > 0; }
    public bool NoHeadersExist { get => Headers.Count <= 0; }
    /// <summary>
    /// Returns empty when the brand has no tap-to-start text, which also makes TapHereTextSize 0.
    /// Otherwise it returns the brand's custom text or the default.
    /// </summary>
    public string TapHereText
    {
      get
      {
        if (!App.Brand.HasTapToStartText)
          return string.Empty;
        var tapText = "TAP HERE TO START";
        if (!string.IsNullOrEmpty(App.Brand.TapHereToStartText))
          tapText = App.Brand.TapHereToStartText;
        return tapText;
      }
    }
    /// <summary>
    /// Tries sources in order: the brand's tap-to-start logo, then the client logo file (only when
    /// the brand uses procedure logos and the file exists), then the brand logo, then the embedded
    /// default image.
    /// </summary>
    public ImageSource TapHereImage
    {
      get
      {
        ImageSource logo = App.Brand.GetTapToStartLogo();
        if (logo != null)
          return logo;
        if (App.Brand.UseProcedureLogo)
        {
          SettingsReader reader = new SettingsReader(this.settings);
          string filePath = reader.ClientLogo;
          if (DependencyService.Get<IFileSystem>().FileExists(filePath))
            return new FileImageSource { File = filePath };
        }
        logo = App.Brand.GetLogo();
        if (logo != null)
          return logo;
        return ImageSource.FromResource($"Shared.Resources.Images.logo.png");
      }
    }
    public double TapHereTextSize { get => string.IsNullOrEmpty(TapHereText) ? 0.0 : 60.0; }
    /// <summary>
    /// The menu is rebuilt on every read. The "new" key is the one SlideoutAction handles here, and
    /// the version-check entries appear only when version checking is enabled.
    /// </summary>
    public override ObservableCollection<HamburgerMenuItem> HamburgerMenuItems
    {
      get
      {
        ObservableCollection<HamburgerMenuItem> menuItems = new ObservableCollection<HamburgerMenuItem>();

        menuItems.AddRange(new OfflineOptionHelper(settings).GetHamburgerMenuItems());

        if (settingsReader.EnableSlideoutHistory)
          menuItems.Add(new HamburgerMenuItem("VIEW HISTORY", "view history"));
        if(App.Customizer != null && !string.IsNullOrEmpty(App.Customizer.StartNewOrderText))
          menuItems.Add(new HamburgerMenuItem(App.Customizer.StartNewOrderText, "new"));
        else
          menuItems.Add(new HamburgerMenuItem("START A NEW ORDER", "new"));
        menuItems.Add(new HamburgerMenuItem("", ""));
        menuItems.Add(new HamburgerMenuItem("USER SETUP", ""));
        menuItems.Add(new HamburgerMenuItem("HELP", ""));
        menuItems.Add(new HamburgerMenuItem("REPORT A PROBLEM", ""));
        if (settingsReader.VersionCheckEnabled)
        {
          menuItems.Add(new HamburgerMenuItem("", ""));
          menuItems.Add(new HamburgerMenuItem("CHECK FOR UPDATE", ""));
        }

        return menuItems;
      }
    }
    public override string SecondaryHeaderDisplayString { get => "HOME"; }
    public TapCommand NewCommand { get; set; }
    public TapCommand SendCommand { get; set; }
    public TapCommand HeaderTappedCommand { get; set; }

    public HeaderViewModel(INavigation navigation) : base(navigation)
    {
      settingsReader = new SettingsReader(settings);

      NewCommand = new TapCommand(newMethod, tapThresholdMillis: 1000);
      // Send can run only while at least one listed header is unsent.
      SendCommand = new TapCommand(sendMethod, sendCanExecute, tapThresholdMillis: 1000);
      HeaderTappedCommand = new TapCommand(headerTappedMethod, tapThresholdMillis: 1000);
    }

    public override void ViewAppearing(bool firstAppearance)
    {
      base.ViewAppearing(firstAppearance);

      // The list is rebuilt on every appearance so it reflects changes made on other pages. A
      // notice with a null name refreshes every bound property once the collection is replaced.
      HeaderContainer.Populate(settings);
      ObservableCollection<HeaderViewCellModel> headers = new ObservableCollection<HeaderViewCellModel>();
      foreach (Header header in HeaderContainer.All)
      {
        if (header.Deleted) continue;

        var type = header.Types.FirstOrDefault();
        if (settings.User.Application == "Imperial" && type != null && header.Sent && (type.Value == "MIL" || type.Value == "SUR"))
          continue;

        if (header.GetType() == typeof(AR))
        {
          ARViewCellModel model = new ARViewCellModel(header as AR);
          model.ItemTappedCommand = HeaderTappedCommand;
          // The lambda ignores its argument and passes the captured header, so each cell's
          // callback deletes the header that cell was built from.
          model.OnHeaderDeleted = new OnHeaderDeletedDelegate(_header => OnHeaderDeleted(header));
          headers.Add(model);
        }
        else
        {
          OrderViewCellModel model = new OrderViewCellModel(header as Order);
          model.ItemTappedCommand = HeaderTappedCommand;
          model.OnHeaderDeleted = new OnHeaderDeletedDelegate(_header => OnHeaderDeleted(header));
          headers.Add(model);
        }
      }

      this.Headers = headers;
      NotifyPropertyChanged(null);
      autoCheckForUpdates();
    }
    /// <summary>
    /// Shows the automatic prompt at most once per 24 hours. The shared last-alert time is stamped
    /// before the check runs, so a check at 09:00 blocks automatic checks until 09:00 the next day,
    /// whatever the check's outcome.
    /// </summary>
    private void autoCheckForUpdates()
    {
      if (!settingsReader.VersionCheckEnabled) return;
      
      if (DateTime.Now.Subtract(Data.Statics.LastVersionAlert).TotalHours < 24)
        return;

      Data.Statics.LastVersionAlert = DateTime.Now;

      CheckForApplicationUpdate(automatic: true);
    }
    public override async Task SlideoutAction(object obj)
    {
      // Only "new" is handled here, and going offline with no or old data first offers offline
      // data; every other slideout action goes to the base class.
      if (obj.ToString().ToLower() == "new")
        NewCommand.Execute(null);
      else if (obj.ToString() == OfflineOptionHelper.GoOffline && offlinePromptFrequencyHasElapsed())
      {
        // When going offline, the data offer comes first, and the base action then runs whatever
        // the user answered.
        await offerOfflineData();
        await base.SlideoutAction(obj);
      }
      else
        await base.SlideoutAction(obj);
    }

    /// <summary>
    /// Removes the header from both the shared container and this list, then refreshes the two
    /// empty-state flags.
    /// </summary>
    private void OnHeaderDeleted(Header header)
    {
      HeaderContainer.Remove(header);
      Headers.RemoveAll(x => x.Header == header);
      NotifyPropertyChanged("HeadersExist");
      NotifyPropertyChanged("NoHeadersExist");
    }

    private async void headerTappedMethod(object obj)
    {
      if (obj == null) return;

      // When a customizer exists, its starter for the cell's order takes priority. A null starter
      // falls through to the default routing below.
      if(App.Customizer != null)
      {
        OrderViewCellModel cell = obj as OrderViewCellModel;
        // A tap that comes right after a swipe-right on the same cell is ignored, so the swipe
        // does not also open the header.
        if (cell.SwipeRightCommand.HappenedRecently) return;

        ICustomStarter starter = App.Customizer?.GetStarter(this.navigation, settings, cell.Order);
        if(starter != null)
        {
          starter.Start();
          return;
        }
      }

      if (obj.GetType() == typeof(ARViewCellModel))
      {
        ARViewCellModel cell = obj as ARViewCellModel;
        if (cell.SwipeRightCommand.HappenedRecently) return;

        new ARStarter(this.navigation, settings, cell.AR).Start();
      }
      else
      {
        OrderViewCellModel cell = obj as OrderViewCellModel;
        if (cell.SwipeRightCommand.HappenedRecently) return;

        // Check-in and survey headers get their own starters. Every other header type opens with
        // the order starter.
        ParameterReader reader = new ParameterReader(cell.Order.Parameters);
        if (reader.TypeOfHeader == Ordering.Enums.TypeOfHeader.CheckIn)
          new CheckInStarter(this.navigation, settings, cell.Order).Start();
        else if (reader.TypeOfHeader == Ordering.Enums.TypeOfHeader.Survey)
          new SurveyStarter(this.navigation, settings, cell.Order).Start();
        else
          new OrderStarter(this.navigation, settings, cell.Order).Start();
      }
    }
    private async void newMethod()
    {
      HeaderCreator creator = new HeaderCreator(this.navigation, this.settings, new HeaderArchitect());
      creator.Next();
    }
    /// <summary>
    /// Returns true when no previous offline data time is recorded, or when at least the configured
    /// number of minutes has passed. For example, a 60-minute frequency with data pulled 45 minutes
    /// ago returns false.
    /// </summary>
    private bool offlinePromptFrequencyHasElapsed()
    {
      if (!settings.Offline.PreviousDataDateTime.HasValue)
        return true;

      TimeSpan elapsed = DateTime.Now.Subtract(settings.Offline.PreviousDataDateTime.Value);
      if (elapsed.TotalMinutes >= settingsReader.OfflinePullFrequencyMinutes)
        return true;

      return false;
    }
    /// <summary>
    /// Offers the newer data the service has built, else a new build for the user's customers.
    /// Nothing is offered when the service cannot be reached.
    /// </summary>
    private async Task offerOfflineData()
    {
      OfflineHelper helper = new OfflineHelper(navigation, settings);
      // When newer data is ready, the customer-based request below is skipped whatever the user
      // answers.
      if (await helper.IsDataNew())
      {
        if (await DisplayAlert("Offline Data", "Newer offline data is ready. Download it now?", "DOWNLOAD", "LATER"))
          await helper.Refresh();
        return;
      }

      CustomerResponseRev response = await new WebApiOrder(settings).Customers(settings.User);
      // The prompt shows the customer count from this response, and the request sends each of
      // those customers' numbers.
      if (response?.Status == IxvoNix.DTO.Responses.Base.Status.Success && await DisplayAlert("Offline Data", "Request offline data for your " + response.Customers.Count + " customers?", "REQUEST", "LATER"))
        await helper.Request(response.Customers.Select(x => x.Number).ToList());
    }
    private bool sendCanExecute()
    {
      List<HeaderViewCellModel> items = this.Headers.Where(x => x.Sent == false).ToList();
      if (items.Any()) return true;
      return false;
    }
    private void sendMethod()
    {
      // Opens the select page with every unsent header in the shared container and no specific
      // order.
      SelectView view = new SelectView(HeaderContainer.All.FindAll(x => x.Sent == false), null);
      navigation.PushAsync(view, false);
    }
  }
}
