// Stand-in for the supplier's web service: POST /Category lists the categories under a path (the
// top ones for an empty path), POST /Category/Delete removes a deletable category, POST
// /Item/Browse lists the items under every category of a path (all for none) that hold a text,
// with the supplier's browse parameters, filters and sorts, and GET /Files/{name} serves a file of
// the data folder's "files" (a category's item-set PDF). All answer for a known customer (or an
// order with none).
namespace Server.Routes;

public static class CategoryRoutes
{
    public static void Map(WebApplication app, SampleData data, string dataFolder)
    {
        app.MapPost("/Category", async (HttpRequest http) =>
            ServerApp.Reply(Get(await ServerApp.ReadAsync<CategoryRequest>(http), data)));
        app.MapPost("/Category/Delete", async (HttpRequest http) =>
            ServerApp.Reply(Delete(await ServerApp.ReadAsync<CategoryRequest>(http), data)));
        app.MapPost("/Item/Browse", async (HttpRequest http) =>
            ServerApp.Reply(Browse(await ServerApp.ReadAsync<BrowseRequest>(http), data, $"{http.Scheme}://{http.Host}")));
        app.MapGet("/Files/{name}", (string name) =>
        {
            var path = Path.Combine(dataFolder, "files", Path.GetFileName(name));
            return File.Exists(path) ? Results.File(path, "application/pdf") : Results.NotFound();
        });
    }

    public static Response Get(CategoryRequest request, SampleData data)
    {
        var refusal = ItemRoutes.Check(request, data);
        if (refusal != null)
            return refusal;

        var parent = request.Categories?.LastOrDefault()?.ID;
        var supplier = data.FindSupplier(request.User?.SupplierCode);
        return new CategoryResponse
        {
            Status = Status.Success,
            CategorySet = new { SearchType = supplier?.ItemBrowse.Parameters.GetValueOrDefault("CategorySearchType") },
            Categories = data.Categories.Where(c => c.ParentId == parent).ToList(),
        };
    }

    public static Response Delete(CategoryRequest request, SampleData data)
    {
        var refusal = ItemRoutes.Check(request, data);
        if (refusal != null)
            return refusal;

        var id = request.Categories?.FirstOrDefault()?.ID;
        var category = data.Categories.FirstOrDefault(c => c.ID == id);
        if (category == null || !category.IsDeletable)
            return Response.Refuse($"The category \"{id}\" cannot be deleted.");
        data.Categories.Remove(category);
        return new Response { Status = Status.Success };
    }

    /// <summary>
    /// Each keyword must be the item's category or one above it; a group's link is its category's
    /// document.
    /// </summary>
    public static Response Browse(BrowseRequest request, SampleData data, string service)
    {
        var refusal = ItemRoutes.Check(request, data);
        if (refusal != null)
            return refusal;

        var keywords = request.Parameters?.Keywords ?? new List<string>();
        var text = request.Parameters?.Text?.Trim() ?? "";
        var items = ItemRoutes.Sold(request, data).Where(i => keywords.All(k => Ancestry(i.CategoryId, data).Contains(k))
            && (text == "" || i.Number.Contains(text) || i.Description.Contains(text, StringComparison.OrdinalIgnoreCase)));
        var browse = data.FindSupplier(request.User?.SupplierCode)?.ItemBrowse ?? new CustomerListData();
        return new BrowseResponse
        {
            Status = Status.Success,
            BrowsableItems = new
            {
                Items = items.Select(i =>
                {
                    var detail = ItemRoutes.ToDetail(i, data);
                    detail["GroupLink"] = Display(i.CategoryId, data, service)?.DocumentPath;
                    return detail;
                }).ToList(),
                Parameters = new Listing<object> { Collection = browse.Parameters.Select(p => (object)new { Id = p.Key, p.Value }).ToList() },
                Filters = new Listing<FilterData> { Collection = browse.Filters },
                Sorts = new Listing<SortData> { Collection = browse.Sorts },
            },
        };
    }

    /// <summary>The item-set display of a category with a document; null for one without.</summary>
    public static SetDisplay Display(string categoryId, SampleData data, string service)
    {
        var category = data.Categories.FirstOrDefault(c => c.ID == categoryId);
        if (string.IsNullOrEmpty(category?.Document))
            return null;
        return new SetDisplay { Type = "pdf", DocumentPath = $"{service}/Files/{category.Document}", OnShowTitle = category.Description, OnShowMessage = "" };
    }

    /// <summary>The category's id and the ids above it.</summary>
    internal static List<string> Ancestry(string id, SampleData data)
    {
        var path = new List<string>();
        for (var c = data.Categories.FirstOrDefault(x => x.ID == id); c != null; c = data.Categories.FirstOrDefault(x => x.ID == c.ParentId))
            path.Add(c.ID);
        return path;
    }

    public class CategoryRequest : ItemRoutes.DetailRequest
    {
        public List<ItemRoutes.CategoryRef> Categories { get; set; }
    }

    public class BrowseParameters
    {
        public string Text { get; set; }
        public List<string> Keywords { get; set; }
    }

    public class BrowseRequest : ItemRoutes.DetailRequest
    {
        public BrowseParameters Parameters { get; set; }
    }

    public class CategoryResponse : Response
    {
        public object CategorySet { get; set; }
        public List<CategoryData> Categories { get; set; }
    }

    public class BrowseResponse : Response
    {
        public object BrowsableItems { get; set; }
    }

    public class SetDisplay
    {
        public string Type { get; set; }
        public string DocumentPath { get; set; }
        public string OnShowTitle { get; set; }
        public string OnShowMessage { get; set; }
    }
}
