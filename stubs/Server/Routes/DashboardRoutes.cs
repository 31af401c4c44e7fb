// Stand-in for the supplier's web service: the help documents that dashboard tiles open
// (GET /Help/{name}: an html page or a PDF from the data folder's help folder).
namespace Server.Routes;

public static class DashboardRoutes
{
    public static void Map(WebApplication app, string dataFolder)
    {
        app.MapGet("/Help/{name}", (string name) =>
        {
            var path = Path.Combine(dataFolder, "help", Path.GetFileName(name));
            if (!File.Exists(path))
                return Results.NotFound();
            return Results.File(File.ReadAllBytes(path), name.EndsWith(".pdf") ? "application/pdf" : "text/html");
        });
    }
}

/// <summary>A dashboard tile of an order type, as the app's DashboardItem reads it.</summary>
public class DashboardItemData
{
    public string Text { get; set; }
    public string Action { get; set; }
    public string Backcolor { get; set; }
    public string Forecolor { get; set; }
    public string Section { get; set; }
    public int Row { get; set; }
    public int RowSpan { get; set; } = 1;
    public int Column { get; set; }
    public int ColumnSpan { get; set; } = 1;
    public string Parameters { get; set; }
    public double Height { get; set; }
}
