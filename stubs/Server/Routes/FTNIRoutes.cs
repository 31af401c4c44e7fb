// Stand-in for the FTNI payment service, under /FTNI on this server (the order parameter FTNIUrl
// points there): a session token for a user and password of the sample data, valid for 20 minutes
// and checked on every call; the user's e-pay customers; each customer's invoices and bank
// accounts; and the payment of open invoices from one of the customer's accounts, which marks them
// paid. A refused call answers 401/404, a refused payment says why in its Message.
using System.Globalization;

namespace Server.Routes;

public static class FTNIRoutes
{
    private static readonly TimeSpan tokenLifetime = TimeSpan.FromMinutes(20);

    public static void Map(WebApplication app, SampleData data)
    {
        var sessions = new Dictionary<string, (FTNIUserData User, DateTime Issued)>();
        // Payments and sessions live only in this process's memory, so a restart forgets them; no
        // money moves here.
        var paid = new Dictionary<string, decimal>();
        int payments = 0;
        var gate = new object();

        FTNIUserData user(string token)
        {
            lock (gate)
                return sessions.TryGetValue(token, out var s) && DateTime.Now - s.Issued < tokenLifetime ? s.User : null;
        }

        var ftni = app.MapGroup("/FTNI");

        ftni.MapPost("/Authentication/api/Session", async (HttpRequest http) =>
        {
            var request = await ServerApp.ReadAsync<FTNISessionRequest>(http);
            var found = data.FTNIUsers.FirstOrDefault(u => u.Username == request?.Username && u.Password == request?.Password);
            if (found == null || string.IsNullOrEmpty(request.DeviceId))
                return Results.Unauthorized();

            string token = Guid.NewGuid().ToString("N");
            lock (gate)
                sessions[token] = (found, DateTime.Now);
            return ServerApp.Reply(new FTNISessionResponse { EncryptedToken = token });
        });

        ftni.MapGet("/Authentication/api/Validation/{token}", (string token) =>
            ServerApp.Reply(new FTNIValidateResponse { IsActive = user(token) != null }));

        ftni.MapGet("/Data/api/Customer/{token}", (string token) =>
        {
            var found = user(token);
            return found == null ? Results.Unauthorized() : ServerApp.Reply(new { Results = found.Customers });
        });

        ftni.MapGet("/Data/api/Invoice/{token}", (string token, long epayCustomerId) =>
        {
            var customer = user(token)?.Customers.FirstOrDefault(c => c.EPayCustomerId == epayCustomerId);
            if (customer == null)
                return Results.NotFound();

            List<FTNIInvoice> invoices;
            lock (gate)
                invoices = data.Invoices.Where(i => i.CustomerNumber == customer.CustomerId).Select(i => new FTNIInvoice
                {
                    InvoiceNumber = i.InvoiceNumber,
                    OpenAmount = paid.ContainsKey(i.InvoiceNumber) ? 0 : i.OpenAmount,
                    PaymentAmount = paid.GetValueOrDefault(i.InvoiceNumber),
                    InvoiceDate = DateTime.Parse(i.InvoiceDate, CultureInfo.InvariantCulture),
                    DueDate = DateTime.Parse(i.DueDate, CultureInfo.InvariantCulture),
                    StatusFlag = paid.ContainsKey(i.InvoiceNumber) ? "Paid" : "Open",
                }).ToList();
            return ServerApp.Reply(new { Results = new[] { new { Invoices = invoices } } });
        });

        ftni.MapGet("/Data/api/Bank/{token}", (string token, long epayCustomerId) =>
        {
            var customer = user(token)?.Customers.FirstOrDefault(c => c.EPayCustomerId == epayCustomerId);
            if (customer == null)
                return Results.NotFound();
            return ServerApp.Reply(new { Results = data.BankAccounts.Where(a => a.CustomerNumber == customer.CustomerId) });
        });

        ftni.MapPost("/Mobile/api/Existing/{token}", async (string token, HttpRequest http) =>
        {
            var found = user(token);
            if (found == null)
                return Results.Unauthorized();
            var request = await ServerApp.ReadAsync<FTNIPayExistingRequest>(http);
            var customer = found.Customers.FirstOrDefault(c => c.EPayCustomerId == request?.EPayCustomerId);
            if (customer == null)
                return Results.NotFound();

            lock (gate)
            {
                string refusal = PaymentRefusal(request, customer, data, paid);
                if (refusal != null)
                    return ServerApp.Reply(new FTNIPayExistingResponse { StatusFlag = "Declined", Message = refusal });

                foreach (var invoice in request.SelectedInvoices)
                    paid[invoice.InvoiceNumber] = invoice.PaymentAmount;
                payments++;
                return ServerApp.Reply(new FTNIPayExistingResponse
                {
                    StatusFlag = "Approved",
                    Message = $"Payment {payments} covers {request.SelectedInvoices.Count} invoice(s).",
                    Amount = request.Amount,
                });
            }
        });
    }

    /// <summary>
    /// Why the payment cannot be made, or null: the account and every invoice must be the
    /// customer's, each invoice still open and paid in full, and the amount their sum.
    /// </summary>
    private static string PaymentRefusal(FTNIPayExistingRequest request, EPayCustomerData customer, SampleData data, Dictionary<string, decimal> paid)
    {
        if (!data.BankAccounts.Any(a => a.CustomerNumber == customer.CustomerId && a.EPayBankId == request.EPayBankId.ToString()))
            return "The bank account is not on file for this customer.";
        if (request.SelectedInvoices == null || request.SelectedInvoices.Count == 0)
            return "No invoices were selected.";

        foreach (var selected in request.SelectedInvoices)
        {
            var invoice = data.Invoices.FirstOrDefault(i => i.CustomerNumber == customer.CustomerId && i.InvoiceNumber == selected.InvoiceNumber);
            if (invoice == null)
                return $"Invoice {selected.InvoiceNumber} is not open for this customer.";
            if (paid.ContainsKey(invoice.InvoiceNumber))
                return $"Invoice {invoice.InvoiceNumber} is already paid.";
            if (selected.PaymentAmount != invoice.OpenAmount)
                return $"Invoice {invoice.InvoiceNumber} is open for {invoice.OpenAmount:F2}.";
        }

        if (request.Amount != request.SelectedInvoices.Sum(i => i.PaymentAmount))
            return "The amount is not the sum of the invoices.";
        return null;
    }
}

public class FTNISessionRequest
{
    public string Username { get; set; }
    public string Password { get; set; }
    public string DeviceId { get; set; }
}

public class FTNISessionResponse
{
    public string EncryptedToken { get; set; }
}

public class FTNIValidateResponse
{
    public bool IsActive { get; set; }
}

public class FTNIInvoice
{
    public string InvoiceNumber { get; set; }
    public decimal OpenAmount { get; set; }
    public decimal PaymentAmount { get; set; }
    public DateTime InvoiceDate { get; set; }
    public DateTime DueDate { get; set; }
    public string StatusFlag { get; set; }
}

public class FTNIPayExistingRequest
{
    public long EPayCustomerId { get; set; }
    public long EPayBankId { get; set; }
    public DateTime PayDate { get; set; }
    public decimal Amount { get; set; }
    public List<FTNIInvoice> SelectedInvoices { get; set; }
}

public class FTNIPayExistingResponse
{
    public string StatusFlag { get; set; }
    public string Message { get; set; }
    public decimal Amount { get; set; }
}
