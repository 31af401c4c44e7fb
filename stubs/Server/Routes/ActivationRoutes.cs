// Stand-in for the supplier's web service: POST /Activation/Activate checks the supplier code and
// user id against the sample data, stores the activation under the device id and answers with the
// install id, the user's properties, the supplier's configuration and the user's prompt.
namespace Server.Routes;

public static class ActivationRoutes
{
    public static void Map(WebApplication app, SampleData data, Activations activations)
    {
        app.MapPost("/Activation/Activate", async (HttpRequest http) =>
            ServerApp.Reply(Activate(await ServerApp.ReadAsync<ActivateRequest>(http), data, activations, $"{http.Scheme}://{http.Host}")));
    }

    /// <summary>"{service}" in a configuration value or asset stands for this service's own address.</summary>
    public static Response Activate(ActivateRequest request, SampleData data, Activations activations, string service = "")
    {
        if (request == null)
            return Response.Refuse("The activation request is empty.");

        var supplier = data.FindSupplier(request.SupplierCode);
        if (supplier == null)
            return Response.Refuse($"Unknown supplier code \"{request.SupplierCode}\".");

        var user = supplier.FindUser(request.UserId);
        if (user == null)
            return Response.Refuse($"Unknown user \"{request.UserId}\" for {supplier.Name}.");

        if (string.IsNullOrWhiteSpace(request.DeviceId))
            return Response.Refuse("The activation request has no device id.");

        var activation = activations.Add(request.DeviceId, supplier.Code, user.UserId, request.Version);

        return new ActivateResponse
        {
            Status = Status.Success,
            Message = "",
            Supplier = new SupplierInfo { ServiceUrl = supplier.ServiceUrl },
            Result = new ActivateResult
            {
                InstallId = activation.InstallId,
                Application = user.Application,
                Properties =
                {
                    new Property { Key = "UserId", Value = user.UserId },
                    new Property { Key = "UserType", Value = user.UserType },
                },
            },
            Configuration = new UserConfiguration
            {
                Properties = supplier.Configuration.Concat(user.Configuration).GroupBy(p => p.Key).Select(g => new Property { Key = g.Key, Value = g.Last().Value.Replace("{service}", service) }).ToList(),
                Assets = user.Assets.Select(a => new Asset { Value = a.Replace("{service}", service) }).ToList(),
            },
            Prompt = user.Prompt,
            Description = supplier.Name,
        };
    }
}
