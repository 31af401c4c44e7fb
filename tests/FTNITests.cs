/*
 * Covers invoice payment through the FTNI pages of an order dashboard against the sample service's
 * /FTNI endpoints. The UI flow selects invoices, picks a bank account and pays. WebApiFTNI, built
 * with the sample credentials, then reads or changes the service's invoice state directly to
 * confirm or provoke a result. FTNISession.Current holds the token and matched customer the app
 * used, and the direct calls reuse it.
 */
using System.Linq;
using System.Threading.Tasks;
using Host;
using Shared.FTNI;
using Shared.WebApi.FTNI;
using Xunit;

namespace Tests
{
    public class FTNITests : IClassFixture<ServiceFixture>
    {
        /// <summary>
        /// Credentials the sample service accepts; they serve both the direct API calls and session
        /// validation.
        /// </summary>
        private const string user = "eltetia-pay", pass = "Harbor-2417";
        private readonly ServiceFixture service;

        public FTNITests(ServiceFixture service)
        {
            this.service = service;
        }

        /// <summary>
        /// A new client is built for each use, aimed at the /FTNI path of the fixture's service.
        /// </summary>
        private WebApiFTNI api => new WebApiFTNI(service.Url + "/FTNI", user, pass);

        // The invoices of the order dashboard shown (PAYMENTS, INVOICES).
        private static Screen openInvoices(Screen screen)
        {
            screen.Tap("PAYMENTS");
            // Tap returns false when the text isn't shown, so the assert fails if the payments
            // menu has no INVOICES entry.
            Assert.True(screen.Tap("INVOICES"), screen.Text);
            Assert.True(screen.WaitFor("FTNIInvoiceListView"), screen.Text);
            return screen;
        }

        [Fact]
        public async Task SelectedInvoicesArePaidFromTheChosenAccountAndTheDashboardFollows()
        {
            var screen = openInvoices(AppHost.Dashboard(service.Url, "Harbor Street Market"));
            Assert.Contains("INV-50042", screen.Text);
            screen.Tap("INV-50011");
            screen.Tap("INV-50042");
            Assert.Contains("2 INVOICES SELECTED", screen.Text);
            // The total is the sum of the two selected invoices: 412.80 + 96.15 = 508.95.
            Assert.Contains("$508.95", screen.Text);

            screen.Tap("APPLY PAYMENT");
            Assert.True(screen.WaitFor("Coastal Credit Union"), screen.Text);
            // PAY SELECTED appears only once an account has been chosen.
            Assert.DoesNotContain("PAY SELECTED", screen.Text);
            screen.Tap("First Harbor Bank");
            screen.Tap("PAY SELECTED");
            screen.Tap("Proceed");

            Assert.True(screen.WaitFor("Your payment for the amount of $508.95 has been approved!"), screen.Text);
            screen.Tap("Okay");
            Assert.True(screen.WaitFor("OrderDashboardView"), screen.Text);

            var session = FTNISession.Current;
            var invoices = (await api.Invoice(session.Token, session.EPayCustomer.EPayCustomerId)).Results[0].Invoices;
            // Both invoices read as Paid on the service with their full amounts, so the payment
            // made in the UI reached it.
            Assert.Equal(new[] { ("INV-50011", "Paid", 412.80m), ("INV-50042", "Paid", 96.15m) },
                invoices.Select(i => (i.InvoiceNumber, i.StatusFlag, i.PaymentAmount)));
        }

        [Fact]
        public async Task AnAccountIsChosenOnlyForSelectedInvoicesAndOnePaidMeanwhileIsRefused()
        {
            var screen = openInvoices(AppHost.Dashboard(service.Url, "Maple Grove Grocery"));
            // With nothing selected, APPLY PAYMENT still lists the accounts, but choosing one
            // shows no PAY SELECTED.
            Assert.DoesNotContain("INVOICES SELECTED", screen.Text);
            screen.Tap("APPLY PAYMENT");
            Assert.True(screen.WaitFor("Maple Valley Savings"), screen.Text);
            screen.Tap("Maple Valley Savings");
            Assert.DoesNotContain("PAY SELECTED", screen.Text);
            screen.Back();

            Assert.True(screen.WaitFor("FTNIInvoiceListView"), screen.Text);
            screen.Tap("INV-50027");
            screen.Tap("APPLY PAYMENT");
            Assert.True(screen.WaitFor("Maple Valley Savings"), screen.Text);
            screen.Tap("Maple Valley Savings");

            var session = FTNISession.Current;
            var invoice = (await api.Invoice(session.Token, session.EPayCustomer.EPayCustomerId)).Results[0].Invoices.ToList();
            // Pays the customer's invoices directly on the service while the app sits on its
            // payment page, so the app's own payment then finds INV-50027 already paid.
            await api.PayExisting(session.Token, session.EPayCustomer.EPayCustomerId, new Account { EPayBankId = "70003" }, invoice);
            // A payment the service refuses with an error status comes back with the reason.
            Assert.Contains("Unauthorized", (await api.PayExisting("expired0token", session.EPayCustomer.EPayCustomerId, new Account { EPayBankId = "70003" }, invoice)).Message);

            screen.Tap("PAY SELECTED");
            screen.Tap("Proceed");
            // The service's reason is shown, and Okay returns to the payment list, not the
            // dashboard.
            Assert.True(screen.WaitFor("Payment Failed"), screen.Text);
            Assert.Contains("Invoice INV-50027 is already paid.", screen.Text);
            screen.Tap("Okay");
            Assert.True(screen.WaitFor("FTNIPaymentListView"), screen.Text);
        }

        [Fact]
        public async Task AStoredTokenTheServiceNoLongerAcceptsIsRenewed()
        {
            AppHost.Init(AppHost.NewDataFolder(), service.Url);
            FTNISession.Reset();
            // The first Validate obtains a token for C1003; overwriting it with one the service
            // rejects makes the second Validate obtain a new one instead of keeping the stored
            // value.
            await FTNISession.Validate(user, pass, service.Url + "/FTNI", "C1003");
            FTNISession.Current.Token = "expired0token";
            await FTNISession.Validate(user, pass, service.Url + "/FTNI", "C1003");
            Assert.NotEqual("expired0token", FTNISession.Current.Token);
        }

        [Fact]
        public void ACustomerWithNoFTNIMatchGetsTheNoInvoicesMessage()
        {
            // Each order looks up its own customer, though another's invoices were shown first.
            var screen = openInvoices(AppHost.Dashboard(service.Url, "Harbor Street Market"));
            Assert.Contains("INV-50042", screen.Text);
            // Goes back until the dashboard home is shown so that a second order can be created.
            while (!screen.Text.Contains("ActiveDashboardViewV2"))
                screen.Back();
            AppHost.Create(screen, "Sunrise Convenience", "Regular order");
            // The PAYMENTS tile showing means the new order's dashboard is up.
            Assert.True(screen.WaitFor("[PAYMENTS]"), screen.Text);
            openInvoices(screen);

            Assert.Contains("Sorry, but we were unable to retrieve invoices for this customer.", screen.Text);
            // For an unmatched customer the session keeps its token but clears EPayCustomer, so
            // the earlier customer's invoices are not reused.
            Assert.Null(FTNISession.Current.EPayCustomer);
            Assert.NotEmpty(FTNISession.Current.Token);
        }
    }
}
