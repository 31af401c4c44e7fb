/*
 * Loads the saved bank accounts for the order's first customer and lets the user apply one of them
 * to the invoices handed in. On the first appearance, populatePayments calls FTNISession.Validate
 * with the order's FTNI settings, then fetches the accounts through WebApiFTNI.Bank and adds each
 * as a PaymentViewModel row. Tapping a row runs paymentMethod, which keeps at most one row
 * selected and refreshes AllowPay. PayCommand runs payMethod: it asks for confirmation, validates
 * the session again and sends the selected account and invoices to PayExisting. It then reports
 * the outcome and, on approval, navigates away.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Shared.Commands;
using Shared.FTNI;
using Shared.Helpers;
using Shared.Helpers.Navigation;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers;
using Shared.ViewModels.Base;
using Shared.WebApi.FTNI;
using Shared.Views.Dashboards;
using Xamarin.Forms;

namespace Shared.ViewModels.FTNI
{
    public class FTNIPaymentListViewModel : BaseViewModel
    {
        private Order order;
        /// <summary>
        /// Never null after construction, because the constructor substitutes an empty list; an
        /// empty list makes the screen view-only.
        /// </summary>
        private List<Invoice> selectedInvoices;

        #region public properties

        public bool AllowNew { get { return true; } }
        /// <summary>
        /// Computed on every read; paymentMethod is the only code that raises its change
        /// notification, after each tap.
        /// </summary>
        public bool AllowPay { get { return Payments.Any(x => x.IsSelected); } }

        public TapCommand PayCommand{get; set;}
        public Command PaymentTappedCommand { get; set; }

        public ObservableCollection<PaymentViewModel> Payments { get; set; } = new ObservableCollection<PaymentViewModel>();

        #endregion

        #region constructors

        public FTNIPaymentListViewModel(INavigation navigation, Order order, List<Invoice> selectedInvoices) : base(navigation)
        {
            this.order = order;
            this.selectedInvoices = selectedInvoices;
            if (this.selectedInvoices == null)
            {
                this.selectedInvoices = new List<Invoice>();
            }
            PayCommand = new TapCommand(payMethod, 1000);
            PaymentTappedCommand = new Command(paymentMethod);
        }

        #endregion

        #region news applied to base class

        public override void ViewAppearing(bool firstAppearance)
        {
            // Loading runs only on the first appearance, because populatePayments appends to
            // Payments without clearing it and would otherwise add duplicate rows.
            if(firstAppearance)
            {
                populatePayments();
            }

            base.ViewAppearing(firstAppearance);
        }

        #endregion

        #region pull data

        private async void populatePayments()
        {
            await ShowWaitScreen("loading saved payment methods...");

            ParameterReader reader = order.ParameterReader;
            // The session is validated against the order's first customer number, and the
            // EPayCustomer check below reads the result from FTNISession.Current.
            await FTNISession.Validate(reader.FTNIUsername, reader.FTNIPassword, reader.FTNIUrl, order.Customers.First().Number);
            
            // With no EPayCustomer the list stays empty, but the property notification and hiding
            // the wait screen below still run.
            if (FTNISession.Current.EPayCustomer != null)
            {
                var api = new WebApiFTNI(reader.FTNIUrl, reader.FTNIUsername, reader.FTNIPassword);

                BankResponse response = await api.Bank(FTNISession.Current.Token, FTNISession.Current.EPayCustomer.EPayCustomerId);

                // For example, with two selected invoices every row is built with AllowSelection
                // true; with none, every row is false.
                bool allowSelection = false;
                if(selectedInvoices.Count > 0)
                {
                    allowSelection = true;
                }

                if (response != null)
                {
                    foreach (Account account in response.Results)
                    {
                        Payments.Add(new PaymentViewModel(account, allowSelection));
                    }
                }
            }

            NotifyPropertyChanged(nameof(Payments));

            await HideWaitScreen();
        }

        #endregion

        #region pay

        private async void payMethod()
        {
            if(!await DisplayAlert("Apply Payment", "Are you sure you wish to apply this payment method to the selected invoices?", "Proceed", "Cancel"))
            {
                return;
            }

            await ShowWaitScreen("applying payment...");

            ParameterReader reader = order.ParameterReader;
            // The session is validated again before paying, in the same way as in
            // populatePayments, and the token and customer id below are read from
            // FTNISession.Current after it.
            await FTNISession.Validate(reader.FTNIUsername, reader.FTNIPassword, reader.FTNIUrl, order.Customers.First().Number);

            var api = new WebApiFTNI(reader.FTNIUrl, reader.FTNIUsername, reader.FTNIPassword);
            // paymentMethod clears any earlier selection, so at most one row is selected and
            // FirstOrDefault returns that row.
            var selected = Payments.FirstOrDefault(x => x.IsSelected);
            var response = await api.PayExisting(FTNISession.Current.Token, FTNISession.Current.EPayCustomer.EPayCustomerId, selected.Account, selectedInvoices);

            // The wait screen is hidden before any alert, so both the failure and the success
            // dialogs appear over the page.
            await HideWaitScreen();

            if(response == null)
            {
                await DisplayAlert("Payment Failed", "Sorry, but your payment was unable to be processed.", "Okay");
                return;
            }
            else
            {
                // Any status other than exactly "Approved" counts as a failure, and the service's
                // message is appended to the failure text.
                if(response.StatusFlag != "Approved")
                {
                    await DisplayAlert("Payment Failed", "Sorry, but your payment was unable to be processed.\r\n" + response.Message, "Okay");
                    return;
                }
            }

            await DisplayAlert("Payment Approved", string.Format("Your payment for the amount of ${0} has been approved!", response.Amount), "Okay");

            var helper = new NavigationHelper(navigation);
            // On approval the app pops back to OrderDashboardView and then pops one more page
            // without animation.
            await helper.PopToViewType(typeof(OrderDashboardView));
            await navigation.PopAsync(false);
        }

        #endregion

        #region payment methods

        private async void paymentMethod(object obj)
        {
            // Taps are ignored when there are no invoices to pay, which matches the AllowSelection
            // false given to every row.
            if (selectedInvoices.Count == 0)
            {
                return;
            }

            // Expects the Syncfusion list's ItemTappedEventArgs, whose ItemData is the tapped
            // PaymentViewModel.
            var args = obj as Syncfusion.ListView.XForms.ItemTappedEventArgs;
            var selected = args.ItemData as PaymentViewModel;

            PaymentViewModel payment = Payments.FirstOrDefault(x => x.IsSelected);
            if (payment != null)
            {
                payment.IsSelected = false;
            }

            // Example: if A is selected, tapping A clears it and leaves it cleared, because
            // payment equals selected; tapping B clears A and then selects B.
            if (payment != selected)
            {
                selected.IsSelected = true;
            }

            NotifyPropertyChanged(nameof(AllowPay));
        }

        #endregion
    }
}
