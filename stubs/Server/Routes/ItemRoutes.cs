// Stand-in for the supplier's web service: POST /Item/Detail looks an item up by number, UPC or
// search key (a code that finds none is answered as not found), POST /Item/Search lists the items
// of categories (and their subcategories; "*" for all), narrowed by a text, with the item-set
// display of a single category; both answer for a known customer (or an order with none) with the
// items sold on the order's types.
namespace Server.Routes;

public static class ItemRoutes
{
    public static void Map(WebApplication app, SampleData data)
    {
        app.MapPost("/Item/Detail", async (HttpRequest http) =>
            ServerApp.Reply(Detail(await ServerApp.ReadAsync<DetailRequest>(http), data)));
        app.MapPost("/Item/Search", async (HttpRequest http) =>
            ServerApp.Reply(Search(await ServerApp.ReadAsync<SearchRequest>(http), data, $"{http.Scheme}://{http.Host}")));
    }

    public static Response Detail(DetailRequest request, SampleData data)
    {
        var refusal = Check(request, data);
        if (refusal != null)
            return refusal;

        var value = request.Value?.Trim() ?? "";
        var details = Sold(request, data).Where(i => i.Number == value
            || new[] { i.UPC1, i.UPC2, i.UPC3, i.UPC4 }.Contains(value)
            || Keys(i).Contains(value, StringComparer.OrdinalIgnoreCase)).Select(i => ToDetail(i, data)).ToList();
        // A code that finds no item on the order's types gets one detail of its own, with no price.
        if (details.Count == 0)
            details.Add(new Dictionary<string, object> { ["Number"] = value, ["Description"] = value + " not found" });
        return new ItemResponse { Status = Status.Success, ItemDetails = details };
    }

    public static Response Search(SearchRequest request, SampleData data, string service = "")
    {
        var refusal = Check(request, data);
        if (refusal != null)
            return refusal;

        var ids = (request.Filter?.Categories ?? new List<CategoryRef>()).Select(c => c.ID).ToList();
        // A path (each category under the one before) stands for its last category.
        if (ids.Count > 1 && ids.Skip(1).Select((id, n) => data.Categories.FirstOrDefault(c => c.ID == id)?.ParentId == ids[n]).All(x => x))
            ids = ids.TakeLast(1).ToList();
        var value = request.Value?.Trim() ?? "";
        var items = Sold(request, data).Where(i =>
            (ids.Count == 0 || ids.Contains("*") || ids.Contains(i.CategoryId) || ids.Contains(data.Categories.FirstOrDefault(c => c.ID == i.CategoryId)?.ParentId))
            && (value == "" || i.Number.Contains(value) || i.Description.Contains(value, StringComparison.OrdinalIgnoreCase)));
        return new ItemResponse
        {
            Status = Status.Success,
            ItemDetails = items.Select(i => ToDetail(i, data)).ToList(),
            ItemSetDisplay = ids.Count == 1 ? CategoryRoutes.Display(ids[0], data, service) : null,
        };
    }

    internal static Response Check(DetailRequest request, SampleData data)
    {
        if (request == null)
            return Response.Refuse("The item request is empty.");
        // An order with no customer (one an app link made) is answered on no customer's own terms.
        var customer = request.Customers?.FirstOrDefault()?.Number;
        if (customer != null && !data.Customers.Any(c => c.Number == customer))
            return Response.Refuse($"Unknown customer \"{customer}\".");
        return null;
    }

    /// <summary>The items sold on every one of the request's order types.</summary>
    internal static IEnumerable<ItemData> Sold(DetailRequest request, SampleData data) =>
        data.Items.Where(i => i.OrderTypes.Count == 0
            || (request.OrderTypes ?? new List<TypeRef>()).All(t => i.OrderTypes.Contains(t.Value)));

    static CategoryData Top(ItemData item, SampleData data)
    {
        var category = data.Categories.FirstOrDefault(c => c.ID == item.CategoryId);
        return data.Categories.FirstOrDefault(c => c.ID == category?.ParentId) ?? category;
    }

    public static string[] Keys(ItemData item) => (item.SearchKeys ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);

    /// <summary>The app's ItemDetail; its tile action lists the other items of its category, its
    /// totals group is its top category.</summary>
    public static Dictionary<string, object> ToDetail(ItemData item, SampleData data) => new Dictionary<string, object>
    {
        ["Number"] = item.Number,
        ["Description"] = item.Description,
        ["UPC1"] = item.UPC1, ["UPC2"] = item.UPC2, ["UPC3"] = item.UPC3, ["UPC4"] = item.UPC4,
        ["AllowTagPrint"] = item.AllowTagPrint, ["AllowReceiptPrint"] = item.AllowReceiptPrint,
        ["SearchKeys"] = string.Join(",", Keys(item)),
        ["SRP1"] = item.SRP1, ["SRP2"] = item.SRP2, ["SRP3"] = item.SRP3,
        ["Cost1"] = item.Cost1, ["Cost2"] = item.Cost2, ["Cost3"] = item.Cost3,
        ["HighQty"] = item.HighQty,
        ["Substitute"] = item.Substitute,
        ["TotalGroupId"] = Top(item, data)?.ID,
        ["TotalGroupDescription"] = Top(item, data)?.Description,
        ["OptionList"] = item.Options,
        ["CategoryId1"] = data.Categories.FirstOrDefault(c => c.ID == item.CategoryId)?.ParentId ?? item.CategoryId,
        ["CategoryId2"] = item.CategoryId,
        ["GroupColor"] = data.Categories.FirstOrDefault(c => c.ID == item.CategoryId)?.Color ?? "#FFFFFF",
        ["TileActions"] = new[]
        {
            new { Text = data.Categories.FirstOrDefault(c => c.ID == item.CategoryId)?.Description?.ToUpper() ?? item.CategoryId,
                  TileAction = new { Action = "items", Property = item.CategoryId } }
        },
    };

    public class CustomerRef
    {
        public string Number { get; set; }
    }

    public class TypeRef
    {
        public string Value { get; set; }
    }

    public class CategoryRef
    {
        public string ID { get; set; }
    }

    public class FilterRef
    {
        public List<CategoryRef> Categories { get; set; }
    }

    public class DetailRequest
    {
        public User User { get; set; }
        public List<CustomerRef> Customers { get; set; }
        public List<TypeRef> OrderTypes { get; set; }
        public string Value { get; set; }
    }

    public class SearchRequest : DetailRequest
    {
        public FilterRef Filter { get; set; }
    }

    public class ItemResponse : Response
    {
        public List<Dictionary<string, object>> ItemDetails { get; set; } = new List<Dictionary<string, object>>();
        public CategoryRoutes.SetDisplay ItemSetDisplay { get; set; }
    }
}
