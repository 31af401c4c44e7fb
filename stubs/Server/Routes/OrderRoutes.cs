// Stand-in for the supplier's web service: the new-order routes. POST /Order/Customers lists the
// customers of the requesting user with the supplier's customer-list filters, sorts and
// parameters; POST /Order/Types lists the order types; POST /Order/Parameters gives the
// supplier's order parameters merged with those of the requested types (the FTNI payment
// service's address among them, on this same server), its shortcuts and totals definitions.
namespace Server.Routes;

public static class OrderRoutes
{
    public static void Map(WebApplication app, SampleData data)
    {
        app.MapPost("/Order/Customers", async (HttpRequest http) =>
            ServerApp.Reply(Customers(await ServerApp.ReadAsync<OrderRequest>(http), data)));
        app.MapPost("/Order/Types", async (HttpRequest http) =>
            ServerApp.Reply(Types(await ServerApp.ReadAsync<OrderRequest>(http), data)));
        app.MapPost("/Order/Parameters", async (HttpRequest http) =>
            ServerApp.Reply(Parameters(await ServerApp.ReadAsync<OrderRequest>(http), data, $"{http.Scheme}://{http.Host}")));
    }

    public static Response Customers(OrderRequest request, SampleData data)
    {
        var supplier = data.FindSupplier(request?.User?.SupplierCode);
        var user = supplier?.FindUser(request.User.Properties.FirstOrDefault(p => p.Key == "UserId")?.Value);
        if (user == null)
            return Response.Refuse("Unknown user.");

        return new CustomerResponse
        {
            Status = Status.Success,
            Customers = data.Customers.Where(c => user.Customers.Contains(c.Number)).ToList(),
            Parameters = new Listing<object> { Collection = supplier.CustomerList.Parameters.Select(p => (object)new { Id = p.Key, p.Value }).ToList() },
            Filters = new Listing<FilterData> { Collection = supplier.CustomerList.Filters },
            Sorts = new Listing<SortData> { Collection = supplier.CustomerList.Sorts },
        };
    }

    public static Response Types(OrderRequest request, SampleData data)
    {
        if (data.FindSupplier(request?.User?.SupplierCode) == null)
            return Response.Refuse("Unknown supplier.");

        return new TypeResponse { Status = Status.Success, Types = data.OrderTypes.Select(t => new TypePromptItem { Type = t }).ToList() };
    }

    /// <summary>"{service}" in a parameter's value stands for this service's own address.</summary>
    public static Response Parameters(OrderRequest request, SampleData data, string service)
    {
        var supplier = data.FindSupplier(request?.User?.SupplierCode);
        if (supplier == null)
            return Response.Refuse("Unknown supplier.");

        var parameters = new Dictionary<string, string>(supplier.OrderParameters);
        foreach (var requested in request.OrderTypes ?? new List<OrderTypeData>())
        {
            var type = data.OrderTypes.FirstOrDefault(t => t.Key == requested.Key && t.Value == requested.Value);
            if (type == null)
                return Response.Refuse($"Unknown order type \"{requested.Value}\".");
            foreach (var parameter in type.Parameters)
                parameters[parameter.Key] = parameter.Value;
        }

        return new ParameterResponse { Status = Status.Success, OrderParameters = parameters.Select(p => new Property { Key = p.Key, Value = p.Value.Replace("{service}", service) }).ToList(),
            OrderShortcuts = supplier.OrderShortcuts, OrderTotals = supplier.OrderTotals,
            DashboardItems = (request.OrderTypes ?? new List<OrderTypeData>())
                .SelectMany(r => data.OrderTypes.First(t => t.Key == r.Key && t.Value == r.Value).DashboardItems)
                .Select(d => new DashboardItemData { Text = d.Text, Action = d.Action, Backcolor = d.Backcolor, Forecolor = d.Forecolor, Section = d.Section, Row = d.Row,
                    RowSpan = d.RowSpan, Column = d.Column, ColumnSpan = d.ColumnSpan, Height = d.Height, Parameters = d.Parameters?.Replace("{service}", service) }).ToList() };
    }
}

public class OrderRequest
{
    public User User { get; set; }
    public List<CustomerData> Customers { get; set; }
    public List<OrderTypeData> OrderTypes { get; set; }
}

public class Listing<T>
{
    public List<T> Collection { get; set; } = new List<T>();
}

public class CustomerResponse : Response
{
    public List<CustomerData> Customers { get; set; }
    public Listing<object> Parameters { get; set; }
    public Listing<FilterData> Filters { get; set; }
    public Listing<SortData> Sorts { get; set; }
}

public class TypePromptItem
{
    public OrderTypeData Type { get; set; }
}

public class TypeResponse : Response
{
    public List<TypePromptItem> Types { get; set; }
}

public class ParameterResponse : Response
{
    public List<Property> OrderParameters { get; set; }
    public List<ShortcutData> OrderShortcuts { get; set; }
    public List<TotalData> OrderTotals { get; set; }
    public List<DashboardItemData> DashboardItems { get; set; }
}
