// Stand-in for the supplier's web service: POST /Ping/Status looks the device up among the
// activations and its user in the sample data, and tells whether the supplier disabled that user;
// the users are read afresh from the data folder, so a mark set or cleared there counts at once.
namespace Server.Routes;

public static class PingRoutes
{
    public static void Map(WebApplication app, string dataFolder, Activations activations)
    {
        app.MapPost("/Ping/Status", async (HttpRequest http) =>
            ServerApp.Reply(CheckStatus(await ServerApp.ReadAsync<StatusRequest>(http), SampleData.Load(dataFolder), activations)));
    }

    public static StatusResponse CheckStatus(StatusRequest request, SampleData data, Activations activations)
    {
        var activation = activations.Find(request?.User?.DeviceId);
        if (activation == null)
            return new StatusResponse { Status = Status.Error, Message = "Device not activated." };

        var user = data.FindSupplier(activation.SupplierCode)?.FindUser(activation.UserId);
        if (user == null)
            return new StatusResponse { Status = Status.Error, Message = $"Unknown user \"{activation.UserId}\"." };

        return new StatusResponse { Status = Status.Success, Message = "", Disabled = user.Disabled, LocallySet = false };
    }
}
