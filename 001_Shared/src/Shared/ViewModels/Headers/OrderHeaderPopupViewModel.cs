/*
 * Drives a popup of actions for one order: opening its instructions, sending it, printing its
 * receipt or item labels over Bluetooth, and deleting it. The receipt and label actions show only
 * when the order's parameters enable them, and send shows only while the order is unsent.
 * Navigation actions close the popup first, then push a page onto the main page's stack. Deleting
 * passes the order to OnHeaderDeleted so the owning list can remove it.
 */
using Rg.Plugins.Popup.Services;
using Shared.Commands;
using Shared.Data.Repositories;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Containers;
using Shared.Ordering.Headers;
using Shared.Ordering.Headers.Base;
using Shared.ServiceInterfaces;
using Shared.ViewCellModels.Headers;
using Shared.Views.Instructions;
using Shared.Views.Sending;
using System;
using System.Linq;
using Xamarin.Forms;
using static Shared.Delegates.Delegates;

namespace Shared.ViewModels.Headers
{
  public class OrderHeaderPopupViewModel : Base.BasePopupViewModel
  {
    Order order = null;
    private ParameterReader parameterReader = null;
    /// <summary>
    /// Not assigned in this class. deleteMethod invokes it only when it has been set.
    /// </summary>
    public OnHeaderDeletedDelegate OnHeaderDeleted;

    public OrderViewCellModel OrderModel { get; set; }
    public bool IsSendVisible { get => this.order.Sent == true ? false : true; }
    public bool IsReceiptVisible { get => parameterReader.EnableReceiptPrinting; }
    public bool IsLabelVisible { get => parameterReader.EnableLabelPrinting; }
    public string MetaText { get => this.order.ParameterReader.LabelOrderMeta; }
    public bool HasMetaWarning { get => this.order.Warnings; }
    public bool HasMetaRequirements { get => this.order.Incomplete; }
    public TapCommand MetaCommand { get; set; }
    public TapCommand SendCommand { get; set; }
    public TapCommand ReceiptCommand { get; set; }
    public TapCommand LabelsCommand { get; set; }
    public TapCommand DeleteCommand { get; set; }
    public TapCommand CloseCommand { get; set; }

    public OrderHeaderPopupViewModel(Order order)
    {
      this.order = order;
      // The parameters are read once here, so visibility flags and print delays reflect the
      // order's parameters at construction.
      parameterReader = new ParameterReader(this.order.Parameters);

      this.OrderModel = new OrderViewCellModel(order);

      this.MetaCommand = new TapCommand(metaMethod, tapThresholdMillis: 1000);
      this.SendCommand = new TapCommand(sendMethod, tapThresholdMillis: 1000);
      this.ReceiptCommand = new TapCommand(receiptMethod, tapThresholdMillis: 1000);
      this.LabelsCommand = new TapCommand(labelsMethod, tapThresholdMillis: 1000);
      this.DeleteCommand = new TapCommand(deleteMethod, tapThresholdMillis: 1000);
      this.CloseCommand = new TapCommand(closeMethod, tapThresholdMillis: 1000);

    }

    #region commands
    private async void metaMethod()
    {
      await PopupNavigation.Instance.PopAsync();
      InstructionView view = new InstructionView(this.order);
      await Application.Current.MainPage.Navigation.PushAsync(view, false);
    }
    private async void sendMethod()
    {
      await PopupNavigation.Instance.PopAsync();
      // Passes this order along with every unsent header in the shared container.
      SelectView view = new SelectView(HeaderContainer.All.FindAll(x => x.Sent == false), this.order);
      await Application.Current.MainPage.Navigation.PushAsync(view, false);
    }
    private async void receiptMethod()
    {
      // With no receipt format configured, the method returns without showing any message.
      if (this.settings.Bluetooth.ReceiptFormat == null) return;

      await ShowWaitScreen("printing receipt...");

      string data = settings.Bluetooth.ReceiptFormat.Construct(this.order);
      try
      {
        await DependencyService.Get<IBluetooth>().SendData(this.settings.Bluetooth.PrinterName, data, parameterReader.PrintingReceiptDelayMillis);
      }
      catch (Exception ex)
      {
        // On failure, the wait screen is hidden before the alert appears and the method returns.
        await HideWaitScreen();
        await Application.Current.MainPage.DisplayAlert("Printing Failed", ex.Message, "Okay");
        return;
      }
      await HideWaitScreen();
    }
    private async void labelsMethod()
    {
      if (this.settings.Bluetooth.LabelFormat == null) return;
      
      await ShowWaitScreen("printing labels...");

      // Only items the print helper accepts are sent. Each one is marked printed with the label
      // format's name and saved right after its own send succeeds. A failure partway through
      // therefore keeps the earlier items marked and skips the rest.
      foreach (var item in this.order.All())
      {
        Helpers.Printing.PrintHelper helper = new Helpers.Printing.PrintHelper(item);
        if (helper.CanPrintTag())
        {
          string data = this.settings.Bluetooth.LabelFormat.Construct(item);
          try
          {
            await DependencyService.Get<IBluetooth>().SendData(this.settings.Bluetooth.PrinterName, data, parameterReader.PrintingDelayMillis);
          }
          catch (Exception ex)
          {
            await HideWaitScreen();
            await Application.Current.MainPage.DisplayAlert("Printing Failed", ex.Message, "Okay");
            return;
          }

          //Update printed label
          item.PrintedLabel = this.settings.Bluetooth.LabelFormat.Name;
          item.Printed = true;
          item.Save();
        }
      }

      await HideWaitScreen();
    }
    private async void deleteMethod()
    {
      bool accepted = await Application.Current.MainPage.DisplayAlert("Delete?", "Are you sure you want to delete this entire order?", "Yes", "No");
      if (accepted)
      {
        // The popup is closed first. A sent order and its items are removed from storage, while an
        // unsent order is only flagged as deleted and saved.
        this.closeMethod();

        if(this.order.Sent == true)
        {
          var elementRepos = new Repository<Ordering.Elements.Item>();
          elementRepos.Delete(x => x.ParentID == this.order.ID);

          var headerRepos = new Repository<Order>();
          headerRepos.Delete(this.order);
        }
        else
        {
          this.order.Deleted = true;
          this.order.Save();
        }

        OnHeaderDeleted?.Invoke(this.order);
      }
    }
    private void closeMethod()
    {
      // The pop is not awaited, so deleteMethod carries on before the popup has finished closing.
      PopupNavigation.Instance.PopAsync(true);
    }
    #endregion
  }
}
