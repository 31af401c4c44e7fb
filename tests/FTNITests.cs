using System.Linq;
using System.Threading.Tasks;
using Host;
using Shared.FTNI;
using Shared.Ordering.Auxiliary;
using Shared.Views.Dashboards;
using Shared.Views.FTNI;
using Shared.WebApi.FTNI;
using Xunit;

namespace Tests
{
    public class FTNITests : IClassFixture<ServiceFixture>
    {
        private const string user = "eltetia-pay", pass = "Harbor-2417";
        private readonly ServiceFixture service;

        public FTNITests(ServiceFixture service)
        {
            this.service = service;
        }

        private WebApiFTNI api => new WebApiFTNI(service.Url + "/FTNI", user, pass);

        /// <summary>
        /// Starts the app at home on an order for the customer that carries the FTNI parameters,
        /// then opens its invoice list over the order's dashboard, as the "ftni-invoices" tile does.
        /// </summary>
        private Screen openInvoices(string customer)
        {
            var folder = AppHost.NewDataFolder();
            AppHost.Init(folder, service.Url);
            AppHost.Activate("headers");
            var order = AppHost.NewOrder(customer, "Customer " + customer);
            order.Parameters.Add(new Parameter { Key = "FTNIUrl", Value = service.Url + "/FTNI" });
            order.Parameters.Add(new Parameter { Key = "FTNIUsername", Value = user });
            order.Parameters.Add(new Parameter { Key = "FTNIPassword", Value = pass });
            order.Save(false);
            FTNISession.Reset();

            var screen = AppHost.Start(folder, service.Url);
            Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);
            screen.OnUi(() =>
            {
                var navigation = screen.CurrentPage.Navigation;
                navigation.PushAsync(new OrderDashboardView(order, null, null), false);
                navigation.PushAsync(new FTNIInvoiceListView(order), false);
            });
            Assert.True(screen.WaitFor("FTNIInvoiceListView"), screen.Text);
            screen.WaitIdle();
            return screen;
        }

        [Fact]
        public async Task SelectedInvoicesArePaidFromTheChosenAccountAndTheDashboardFollows()
        {
            var screen = openInvoices("C1001");
            Assert.Contains("INV-50042", screen.Text);
            screen.Tap("INV-50011");
            screen.Tap("INV-50042");
            Assert.Contains("2 INVOICES SELECTED", screen.Text);
            Assert.Contains("$508.95", screen.Text);

            screen.Tap("APPLY PAYMENT");
            Assert.True(screen.WaitFor("Coastal Credit Union"), screen.Text);
            Assert.DoesNotContain("PAY SELECTED", screen.Text);
            screen.Tap("First Harbor Bank");
            screen.Tap("PAY SELECTED");
            screen.Tap("Proceed");

            Assert.True(screen.WaitFor("Your payment for the amount of $508.95 has been approved!"), screen.Text);
            screen.Tap("Okay");
            Assert.True(screen.WaitFor("OrderDashboardView"), screen.Text);

            var session = FTNISession.Current;
            var invoices = (await api.Invoice(session.Token, session.EPayCustomer.EPayCustomerId)).Results[0].Invoices;
            Assert.Equal(new[] { ("INV-50011", "Paid", 412.80m), ("INV-50042", "Paid", 96.15m) },
                invoices.Select(i => (i.InvoiceNumber, i.StatusFlag, i.PaymentAmount)));
        }

        [Fact]
        public async Task AnInvoicePaidMeanwhileIsRefusedAndThePageStays()
        {
            var screen = openInvoices("C1002");
            screen.Tap("INV-50027");
            screen.Tap("APPLY PAYMENT");
            Assert.True(screen.WaitFor("Maple Valley Savings"), screen.Text);
            screen.Tap("Maple Valley Savings");

            var session = FTNISession.Current;
            var invoice = (await api.Invoice(session.Token, session.EPayCustomer.EPayCustomerId)).Results[0].Invoices.ToList();
            await api.PayExisting(session.Token, session.EPayCustomer.EPayCustomerId, new Account { EPayBankId = "70003" }, invoice);

            screen.Tap("PAY SELECTED");
            screen.Tap("Proceed");
            Assert.True(screen.WaitFor("Payment Failed"), screen.Text);
            Assert.Contains("Invoice INV-50027 is already paid.", screen.Text);
            screen.Tap("Okay");
            Assert.True(screen.WaitFor("FTNIPaymentListView"), screen.Text);
        }

        [Fact]
        public void WithNoInvoicesSelectedTheAccountsAreListedButCannotBeChosen()
        {
            var screen = openInvoices("C1002");
            Assert.DoesNotContain("INVOICES SELECTED", screen.Text);

            screen.Tap("APPLY PAYMENT");
            Assert.True(screen.WaitFor("Maple Valley Savings"), screen.Text);
            screen.Tap("Maple Valley Savings");
            Assert.DoesNotContain("PAY SELECTED", screen.Text);
        }

        [Fact]
        public async Task AStoredTokenTheServiceNoLongerAcceptsIsRenewed()
        {
            AppHost.Init(AppHost.NewDataFolder(), service.Url);
            FTNISession.Reset();
            await FTNISession.Validate(user, pass, service.Url + "/FTNI", "C1003");
            FTNISession.Current.Token = "expired0token";
            await FTNISession.Validate(user, pass, service.Url + "/FTNI", "C1003");
            Assert.NotEqual("expired0token", FTNISession.Current.Token);
        }

        [Fact]
        public void ACustomerWithNoFTNIMatchGetsTheNoInvoicesMessage()
        {
            var screen = openInvoices("C1004");

            Assert.Contains("Sorry, but we were unable to retrieve invoices for this customer.", screen.Text);
            Assert.Null(FTNISession.Current.EPayCustomer);
            Assert.NotEmpty(FTNISession.Current.Token);
        }
    }
}
