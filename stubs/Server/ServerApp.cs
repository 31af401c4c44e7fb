// Stand-in for the supplier's web service: builds the web app (Kestrel, minimal API) with its
// sample data, its store of activations and its routes.
using System.Text.Encodings.Web;
using System.Text.Json;
using Server.Routes;

namespace Server;

public static class ServerApp
{
    /// <summary>
    /// Property names as written (PascalCase, as the app's DTOs and Newtonsoft expect), enums as
    /// numbers, quotes and accents unescaped, any letter case accepted when reading.
    /// </summary>
    public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
    {
        PropertyNamingPolicy = null,
        PropertyNameCaseInsensitive = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    /// <summary>
    /// The app bound to url (e.g. http://127.0.0.1:5080). dataFolder defaults to the data folder
    /// next to Server.dll. Activations are kept in memory.
    /// </summary>
    public static WebApplication Create(string url, string dataFolder = null)
    {
        dataFolder ??= Path.Combine(Path.GetDirectoryName(typeof(ServerApp).Assembly.Location), "data");
        var data = SampleData.Load(dataFolder);
        var activations = new Activations();

        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls(url);
        var app = builder.Build();

        ActivationRoutes.Map(app, data, activations);
        PingRoutes.Map(app, dataFolder, activations);
        OrderRoutes.Map(app, data);
        FTNIRoutes.Map(app, data);
        ARRoutes.Map(app, data);
        ItemRoutes.Map(app, data);
        SendRoutes.Map(app, data);
        CategoryRoutes.Map(app, data, dataFolder);
        OfflineRoutes.Map(app, data, activations, dataFolder);
        DashboardRoutes.Map(app, dataFolder);
        return app;
    }

    /// <summary>
    /// The request body as T, or null when it is empty or not JSON of that shape.
    /// </summary>
    public static async Task<T> ReadAsync<T>(HttpRequest request) where T : class
    {
        try
        {
            return await JsonSerializer.DeserializeAsync<T>(request.Body, Json);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// Every reply is 200 with a JSON body; a refusal says so in its Status and Message.
    /// </summary>
    public static IResult Reply(object body) => Results.Json(body, Json);
}
