// Stand-in for the supplier's web service: POST /AR/Detail gives an AR record's customer details
// (name, open invoice count, balance) and the customer's open invoices from the sample data.
namespace Server.Routes;

public static class ARRoutes
{
    public static void Map(WebApplication app, SampleData data)
    {
        app.MapPost("/AR/Detail", async (HttpRequest http) =>
            ServerApp.Reply(Detail(await ServerApp.ReadAsync<ARDetailRequest>(http), data)));
    }

    public static Response Detail(ARDetailRequest request, SampleData data)
    {
        string number = request?.Customers?.FirstOrDefault()?.Number;
        var customer = data.Customers.FirstOrDefault(c => c.Number == number);
        if (customer == null)
            return Response.Refuse($"Unknown customer \"{number}\".");

        var invoices = data.Invoices.Where(i => i.CustomerNumber == customer.Number).ToList();
        return new ARDetailResponse
        {
            Status = Status.Success,
            Headers =
            {
                new ARHeader { Field = "Customer", Value = $"{customer.Name} ({customer.Number})" },
                new ARHeader { Field = "Open invoices", Value = invoices.Count.ToString() },
                new ARHeader { Field = "Balance", Value = invoices.Sum(i => i.OpenAmount).ToString("F2") },
            },
            Invoices = invoices.Select(i => new ARInvoice
            {
                Number = i.InvoiceNumber,
                NumberDisplay = i.InvoiceNumber,
                Date = i.InvoiceDate,
                Amount = i.OpenAmount,
                Description = "Due " + i.DueDate,
            }).ToList(),
        };
    }
}

public class ARDetailRequest
{
    public User User { get; set; }
    public List<CustomerData> Customers { get; set; }
}

public class ARDetailResponse : Response
{
    public List<ARHeader> Headers { get; set; } = new List<ARHeader>();
    public List<ARInvoice> Invoices { get; set; } = new List<ARInvoice>();
}

public class ARHeader
{
    public string Field { get; set; }
    public string Value { get; set; }
}

public class ARInvoice
{
    public string Number { get; set; }
    public string NumberDisplay { get; set; }
    public string Date { get; set; }
    public decimal Amount { get; set; }
    public string Description { get; set; }
}
