// Stand-in for the supplier's offline data service: POST /Offline/Request builds, for the device, its
// user and the customers asked for, a SQLite database from the sample data and the SQL procedures
// the app runs on it while offline, and time-stamps them; POST /Offline/DateTime tells that time,
// POST /Offline/Assets lists the sets to download (the database, and a procedure set per service
// call, named by its route) and GET /Offline/File/{device}/{name} serves their files; POST
// /Offline/Log keeps the app's procedure logs. GET /Assets/{name} serves the configured asset files
// of data/assets (HEAD tells their time and size), GET /Device/LatestVersion the newest app version.
using System.Collections.Concurrent;
using SQLite;

namespace Server.Routes;

public static class OfflineRoutes
{
    /// <summary>The procedure of each service call the app answers offline, as SQL lines.</summary>
    static readonly Dictionary<string, string[]> procedures = new Dictionary<string, string[]>
    {
        ["Item/Detail"] = new[]
        {
            "-- the items whose number, UPC or search key is @value, sold on @ordertype",
            "param @customer, @ordertype, @value;",
            "select * from items where (number = @value or @value in (upc1, upc2, upc3, upc4) or instr(keys, ' ' || lower(@value) || ' ') > 0)",
            "  and (@ordertype = '' or ordertypes = '' or instr(ordertypes, ',' || @ordertype || ',') > 0);",
        },
        ["Item/Search"] = new[]
        {
            "-- the items of the categories @categories (',A,B,', '' for all) and their subcategories, narrowed by @value",
            "param @customer, @ordertype, @categories, @value;",
            "select * from items where (@categories = '' or instr(@categories, ',' || categoryid || ',') > 0 or instr(@categories, ',' || categoryparent || ',') > 0)",
            "  and (instr(number, @value) > 0 or instr(lower(description), lower(@value)) > 0)",
            "  and (@ordertype = '' or ordertypes = '' or instr(ordertypes, ',' || @ordertype || ',') > 0);",
            "-- a single category with a document shows its items as that item set",
            "select 'pdf' as type, '' as parameters from categories where ',' || id || ',' = @categories and document <> '';",
        },
        ["AR/Detail"] = new[]
        {
            "-- the customer's details, then its open invoices",
            "param @customer;",
            "select 'Customer' as field, name || ' (' || number || ')' as value from customers where number = @customer",
            "  union all select 'Open invoices', count(*) from invoices where customernumber = @customer",
            "  union all select 'Balance', printf('%.2f', total(openamount)) from invoices where customernumber = @customer;",
            "select invoicenumber as number, invoicenumber as numberdisplay, invoicedate as date, openamount as amount, 'Due ' || duedate as description from invoices where customernumber = @customer;",
        },
        ["Order/Customers"] = new[]
        {
            "select number, name from customers;",
            "select id, value from listparameters;",
            "select * from filters;",
            "select * from sorts;",
        },
        ["Order/Types"] = new[]
        {
            "select key, value, description, onlyone from ordertypes;",
        },
        ["Order/Meta"] = new[]
        {
            "-- the instructions of every order type and those of @ordertype",
            "param @ordertype;",
            "select key, type, description, options, url, required, alert from instructions where ordertypes = '' or instr(ordertypes, ',' || @ordertype || ',') > 0;",
        },
        ["Order/Parameters"] = new[]
        {
            "-- the supplier's order parameters, those of @ordertype replacing them",
            "param @ordertype;",
            "select key, value from orderparameters where ordertype = @ordertype or (ordertype = '' and key not in (select key from orderparameters where ordertype = @ordertype));",
            "select label, value from shortcuts;",
            "select section, label, value, hideifnosrp from totals;",
            "select * from dashboarditems where ordertype = @ordertype;",
        },
        ["Category"] = new[]
        {
            "-- the categories under @parent ('' for the top ones)",
            "param @parent;",
            "select max(value) as searchtype from browseparameters where id = 'CategorySearchType';",
            "select id, description, hassubcategories, browseresults, isselectable, isdeletable from categories where parentid = @parent;",
        },
        ["Item/Browse"] = new[]
        {
            "-- the items under every category of @keywords ('A,B'), holding @text, with their group's document; the browse parameters, filters and sorts",
            "param @customer, @ordertype, @keywords, @text;",
            "set @count = split_into_table(@keywords,keywords,',');",
            "select items.*, categories.document as grouplink from items left join categories on categories.id = items.categoryid",
            "  where not exists (select 1 from keywords where instr(categories.ancestry, ',' || keywords.value || ',') = 0)",
            "  and (instr(number, @text) > 0 or instr(lower(items.description), lower(@text)) > 0)",
            "  and (@ordertype = '' or ordertypes = '' or instr(ordertypes, ',' || @ordertype || ',') > 0);",
            "select id, value from browseparameters;",
            "select * from browsefilters;",
            "select * from browsesorts;",
        },
    };

    static readonly string root = Path.Combine(Path.GetTempPath(), "elranex4-offline", Guid.NewGuid().ToString("N"));
    static readonly ConcurrentDictionary<string, DateTime> built = new ConcurrentDictionary<string, DateTime>();

    public static void Map(WebApplication app, SampleData data, Activations activations, string dataFolder)
    {
        app.MapPost("/Offline/Request", async (HttpRequest http) =>
            ServerApp.Reply(Request(await ServerApp.ReadAsync<OfflineRequest>(http), data, activations, $"{http.Scheme}://{http.Host}")));
        app.MapPost("/Offline/DateTime", async (HttpRequest http) =>
            ServerApp.Reply(DataDateTime(await ServerApp.ReadAsync<OfflineRequest>(http), activations)));
        app.MapPost("/Offline/Assets", async (HttpRequest http) =>
            ServerApp.Reply(Assets(await ServerApp.ReadAsync<OfflineRequest>(http), activations, $"{http.Scheme}://{http.Host}")));
        app.MapGet("/Offline/File/{device}/{name}", (string device, string name) =>
        {
            var file = Path.Combine(root, Path.GetFileName(device), Path.GetFileName(name));
            return File.Exists(file) ? Results.File(file, "application/octet-stream") : Results.NotFound();
        });
        app.MapPost("/Offline/Log", async (HttpRequest http) =>
            ServerApp.Reply(Log(await ServerApp.ReadAsync<OfflineRequest>(http), activations)));
        app.MapMethods("/Assets/{name}", new[] { "GET", "HEAD" }, (string name) =>
        {
            var file = Path.Combine(dataFolder, "assets", Path.GetFileName(name));
            return File.Exists(file) ? Results.File(file, "application/octet-stream", lastModified: File.GetLastWriteTimeUtc(file)) : Results.NotFound();
        });
        app.MapGet("/Device/LatestVersion", (string platform) =>
            ServerApp.Reply(new { Version = data.Versions.FirstOrDefault(v => string.Equals(v.Platform, platform, StringComparison.OrdinalIgnoreCase))?.Version }));
    }

    /// <summary>The folder name of the device's data: its id; null when the device is not activated.</summary>
    static string Key(OfflineRequest request, Activations activations) => activations.Find(request?.User?.DeviceId)?.DeviceId;

    public static Response Request(OfflineRequest request, SampleData data, Activations activations, string service)
    {
        var key = Key(request, activations);
        var activation = activations.Find(request?.User?.DeviceId);
        var supplier = data.FindSupplier(activation?.SupplierCode);
        var user = supplier?.FindUser(activation.UserId);
        if (key == null || user == null)
            return Response.Refuse("Device not activated.");
        var customers = (request.Customers ?? new List<string>()).Where(user.Customers.Contains).ToList();

        var folder = Path.Combine(root, key);
        Directory.CreateDirectory(folder);
        var database = Path.Combine(folder, "offline.sql");
        File.Delete(database);
        using (var db = new SQLiteConnection(database))
        {
            void table(string name, string columns, IEnumerable<object[]> rows)
            {
                db.Execute($"create table {name} ({columns})");
                var marks = string.Join(",", columns.Split(',').Select(_ => "?"));
                foreach (var row in rows)
                    db.Execute($"insert into {name} values ({marks})", row);
            }

            db.BeginTransaction();
            table("customers", "number, name", data.Customers.Where(c => customers.Contains(c.Number)).Select(c => new object[] { c.Number, c.Name }));
            table("invoices", "customernumber, invoicenumber, openamount, invoicedate, duedate", data.Invoices.Where(i => customers.Contains(i.CustomerNumber))
                .Select(i => new object[] { i.CustomerNumber, i.InvoiceNumber, (double)i.OpenAmount, i.InvoiceDate, i.DueDate }));
            table("ordertypes", "key, value, description, onlyone", data.OrderTypes.Select(t => new object[] { t.Key, t.Value, t.Description, t.OnlyOne }));
            table("orderparameters", "ordertype, key, value", supplier.OrderParameters.Select(p => new object[] { "", p.Key, p.Value.Replace("{service}", service) })
                .Concat(data.OrderTypes.SelectMany(t => t.Parameters.Select(p => new object[] { t.Value, p.Key, p.Value.Replace("{service}", service) }))));
            table("instructions", "key, type, description, options, url, required, alert, ordertypes", data.Instructions.Select(i =>
                new object[] { i.Key, i.Type, i.Description, Cell(i.Options), i.Url, i.Required, i.Alert, Listed(i.OrderTypes) }));
            table("shortcuts", "label, value", supplier.OrderShortcuts.Select(s => new object[] { s.Label, s.Value }));
            table("listparameters", "id, value", supplier.CustomerList.Parameters.Select(p => new object[] { p.Key, p.Value }));
            table("filters", "parentid, id, description, field, hotaction, comparetype", supplier.CustomerList.Filters.Select(f => new object[] { f.ParentId, f.Id, f.Description, f.Field, f.HotAction, f.CompareType }));
            table("sorts", "id, description, direction", supplier.CustomerList.Sorts.Select(s => new object[] { s.Id, s.Description, s.Direction }));
            table("totals", "section, label, value, hideifnosrp", supplier.OrderTotals.Select(t => new object[] { t.Section, t.Label, t.Value, t.HideIfNoSRP }));
            table("dashboarditems", "ordertype, text, action, backcolor, forecolor, section, row, rowspan, column, columnspan, parameters, height", data.OrderTypes.SelectMany(t => t.DashboardItems.Select(d =>
                new object[] { t.Value, d.Text, d.Action, d.Backcolor, d.Forecolor, d.Section, d.Row, d.RowSpan, d.Column, d.ColumnSpan, d.Parameters?.Replace("{service}", service), d.Height })));
            table("categories", "id, description, hassubcategories, browseresults, isselectable, isdeletable, parentid, ancestry, document", data.Categories.Select(c => new object[] { c.ID, c.Description,
                c.HasSubcategories, c.BrowseResults, c.IsSelectable, c.IsDeletable, c.ParentId ?? "", Listed(CategoryRoutes.Ancestry(c.ID, data)), CategoryRoutes.Display(c.ID, data, service)?.DocumentPath }));
            table("browseparameters", "id, value", supplier.ItemBrowse.Parameters.Select(p => new object[] { p.Key, p.Value }));
            table("browsefilters", "parentid, id, description, field, hotaction, comparetype", supplier.ItemBrowse.Filters.Select(f => new object[] { f.ParentId, f.Id, f.Description, f.Field, f.HotAction, f.CompareType }));
            table("browsesorts", "id, description, direction", supplier.ItemBrowse.Sorts.Select(s => new object[] { s.Id, s.Description, s.Direction }));

            // An item's row holds the service's item detail (lists as JSON), and the columns its search reads.
            var items = data.Items.Select(i => (Item: i, Detail: ItemRoutes.ToDetail(i, data))).ToList();
            var columns = items.FirstOrDefault().Detail?.Keys.Select(k => k.ToLower()).ToList() ?? new List<string>();
            table("items", string.Join(", ", columns.Concat(new[] { "keys", "categoryid", "categoryparent", "ordertypes" })), items.Select(i =>
                i.Detail.Values.Select(Cell)
                    .Concat(new object[] { " " + string.Join(" ", ItemRoutes.Keys(i.Item)).ToLower() + " ", i.Item.CategoryId,
                        data.Categories.FirstOrDefault(c => c.ID == i.Item.CategoryId)?.ParentId ?? "",
                        Listed(i.Item.OrderTypes) }).ToArray()));
            db.Commit();
        }

        foreach (var procedure in procedures)
            File.WriteAllLines(Path.Combine(folder, FileName(procedure.Key)), procedure.Value);

        built[key] = DateTime.Now;
        return new Response { Status = Status.Success };
    }

    static object Cell(object value) => value switch
    {
        null or string => value,
        decimal number => (double)number,
        _ => System.Text.Json.JsonSerializer.Serialize(value, ServerApp.Json),
    };

    /// <summary>",A,B," for a search by instr; "" for none.</summary>
    static string Listed(List<string> values) => values.Count == 0 ? "" : "," + string.Join(",", values) + ",";

    static string FileName(string call) => call.Replace("/", "_").ToLower() + ".sql";

    public static Response DataDateTime(OfflineRequest request, Activations activations)
    {
        var key = Key(request, activations);
        if (key == null)
            return Response.Refuse("Device not activated.");
        return new OfflineDateTimeResponse { Status = Status.Success, DataDateTime = built.TryGetValue(key, out var time) ? time : null };
    }

    public static Response Assets(OfflineRequest request, Activations activations, string service)
    {
        var key = Key(request, activations);
        if (key == null || !built.ContainsKey(key))
            return Response.Refuse("No offline data was built for this device.");

        OfflineAssetSet set(string description, string type, string file) => new OfflineAssetSet
        {
            Description = description,
            Type = type,
            Size = new FileInfo(Path.Combine(root, key, file)).Length,
            Assets = { new OfflineAsset { Url = $"{service}/Offline/File/{key}/{file}" } },
        };
        var sets = new List<OfflineAssetSet> { set("Offline database", "Database", "offline.sql") };
        sets.AddRange(procedures.Keys.Select(call => set(call + " procedure", call, FileName(call))));
        return new OfflineAssetResponse { Status = Status.Success, Sets = sets };
    }

    public static Response Log(OfflineRequest request, Activations activations)
    {
        var key = Key(request, activations);
        if (key == null)
            return Response.Refuse("Device not activated.");
        Directory.CreateDirectory(Path.Combine(root, key));
        File.AppendAllLines(Path.Combine(root, key, "log.txt"), request.Lines ?? new List<string>());
        return new Response { Status = Status.Success };
    }
}

public class OfflineRequest
{
    public User User { get; set; }
    public List<string> Customers { get; set; }
    public List<string> Lines { get; set; }
}

public class OfflineDateTimeResponse : Response
{
    public DateTime? DataDateTime { get; set; }
}

public class OfflineAsset
{
    public string Url { get; set; }
}

public class OfflineAssetSet
{
    public string Description { get; set; }
    public string Type { get; set; }
    public long Size { get; set; }
    public List<OfflineAsset> Assets { get; set; } = new List<OfflineAsset>();
}

public class OfflineAssetResponse : Response
{
    public List<OfflineAssetSet> Sets { get; set; }
}
