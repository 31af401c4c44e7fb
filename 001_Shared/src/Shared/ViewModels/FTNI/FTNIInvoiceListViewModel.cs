/*
 * Loads a customer's open invoices from a remote payment service and lets the user select invoices
 * to pay. On first appearance it validates a shared session. The credentials and URL come from the
 * order's parameters, and the customer number comes from the order's first customer. It then
 * fetches invoices for that session's customer and wraps each in a cell model. Tapping an item
 * flips its selection and raises change notices for the totals, which are recomputed from the
 * collection on every read. Paying passes the selected invoices, in list order, to a payment list
 * page.
 */
using Shared.Commands;
using Shared.Data.Repositories;
using Shared.FTNI;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Setup;
using Shared.ViewModels.Base;
using Shared.Views.FTNI;
using Shared.WebApi.FTNI;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Xamarin.Forms;

namespace Shared.ViewModels.FTNI
{
  public class FTNIInvoiceListViewModel : BaseViewModel
  {
    Order order = null;

    public bool ShowNoInvoicesMessage { get; set; }
    /// <summary>
    /// This value is derived, not stored, so the screen updates only when the tap handler raises
    /// its change notice.
    /// </summary>
    public bool TotalsVisible { get => Invoices.Any(x => x.IsSelected); }
    public double TotalsHeight { get => TotalsVisible ? 60 : 0; }
    public ObservableCollection<InvoiceViewCellModel> Invoices { get; set; } = new ObservableCollection<InvoiceViewCellModel>();
    public Xamarin.Forms.Command InvoiceTappedCommand { get; set; }
    public TapCommand PayCommand { get; set; }

    public string SelectedCountText
    {
      get
      {
        int count = this.Invoices.Count(x => x.IsSelected == true);
        return $"{count} INVOICES SELECTED";
      }
    }
    public string SelectedTotalText
    {
      get
      {
        // Sums the open amounts that the cell models parse back from text. For example, selected
        // amounts of 10.50 and 4.25 give "$14.75".
        float amount = this.Invoices.Where(x => x.IsSelected == true).Sum(x => x.OpenAmountValue);
        return $"${amount.ToString("F2")}";
      }
    }

    public FTNIInvoiceListViewModel(INavigation navigation, Order order) : base(navigation)
    {
      this.order = order;
      this.InvoiceTappedCommand = new Xamarin.Forms.Command(invoiceMethod);
      this.PayCommand = new TapCommand(payMethod, tapThresholdMillis: 1000);
    }

    public override void ViewAppearing(bool firstAppearance)
    {
      // Loading only on the first appearance means that coming back from the payment page does not
      // add the invoices a second time.
      if (firstAppearance)
        this.populateInvoices();

      base.ViewAppearing(firstAppearance);
    }
    private async void populateInvoices()
    {
      await ShowWaitScreen("loading customer invoices...");

      var param = order.ParameterReader;
      // Validate fills the shared FTNISession.Current that the next lines read. First throws if
      // the order has no customers.
      await FTNISession.Validate(param.FTNIUsername, param.FTNIPassword, param.FTNIUrl, this.order.Customers.First().Number);
      if (FTNISession.Current.EPayCustomer != null)
      {
        var api = new Shared.WebApi.FTNI.WebApiFTNI(param.FTNIUrl, param.FTNIUsername, param.FTNIPassword);
        var response = await api.Invoice(FTNISession.Current.Token, FTNISession.Current.EPayCustomer.EPayCustomerId);
        // Only the first result set's invoices are used. A null or empty response leaves the list
        // empty, so the no-invoices message is shown.
        if (response != null && response.Results != null && response.Results.Count > 0) {
          foreach (var invoice in response.Results.First().Invoices)
          {
            InvoiceViewCellModel model = new InvoiceViewCellModel(invoice);
            this.Invoices.Add(model);
          }
        }
      }

      // This flag is set only here and is not cleared anywhere in this class.
      if (this.Invoices.Count == 0)
        this.ShowNoInvoicesMessage = true;

      this.NotifyPropertyChanged("ShowNoInvoicesMessage");
      this.NotifyPropertyChanged("Invoices");

      await HideWaitScreen();
    }
    private async void payMethod()
    {
      List<Invoice> invoices = new List<Invoice>();
      foreach (InvoiceViewCellModel model in this.Invoices)
        if (model.IsSelected) invoices.Add(model.Invoice);

      FTNIPaymentListView view = new FTNIPaymentListView(this.order, invoices);
      await navigation.PushAsync(view, false);
    }
    private void invoiceMethod(object obj)
    {
      Syncfusion.ListView.XForms.ItemTappedEventArgs args = obj as Syncfusion.ListView.XForms.ItemTappedEventArgs;
      // Expects the command parameter to be the list view's item-tapped arguments, with a cell
      // model as the item data.
      InvoiceViewCellModel model = args.ItemData as InvoiceViewCellModel;
      model.IsSelected = !model.IsSelected;
      this.NotifyPropertyChanged("TotalsVisible");
      this.NotifyPropertyChanged("TotalsHeight");
      this.NotifyPropertyChanged("SelectedCountText");
      this.NotifyPropertyChanged("SelectedTotalText");
    }
    private async void handleFtni()
    {
    }
  }
}
