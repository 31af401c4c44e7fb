// Stand-in for the supplier's web service: the activations it has given, kept in memory.

namespace Server;

public class Activation
{
    public string DeviceId { get; set; }
    public string SupplierCode { get; set; }
    public string UserId { get; set; }
    public string InstallId { get; set; }
    public string Version { get; set; }
    public DateTime Activated { get; set; }
}

public class Activations
{
    private readonly object gate = new object();
    private readonly List<Activation> all = new List<Activation>();

    /// <summary>Stores a new activation; its install id counts up from the stored ones.</summary>
    public Activation Add(string deviceId, string supplierCode, string userId, string version)
    {
        lock (gate)
        {
            var activation = new Activation
            {
                DeviceId = deviceId,
                SupplierCode = supplierCode,
                UserId = userId,
                InstallId = (all.Count + 1).ToString(),
                Version = version,
                Activated = DateTime.Now,
            };
            all.Add(activation);
            return activation;
        }
    }

    /// <summary>The device's latest activation; null when it was never activated.</summary>
    public Activation Find(string deviceId)
    {
        lock (gate)
            return all.LastOrDefault(a => !string.IsNullOrEmpty(deviceId) && a.DeviceId == deviceId);
    }
}
