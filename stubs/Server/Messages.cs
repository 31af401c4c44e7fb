// Stand-in for the supplier's web service: the shapes of the requests it reads and the replies it
// writes, named as the app's DTOs (IxvoNix.DTO.*) name them on the wire.
using System.Text.Json.Serialization;

namespace Server;

public enum Status
{
    Error = 0,
    Success = 1
}

public class Property
{
    public string Key { get; set; }
    public string Value { get; set; }
}

/// <summary>The activated user and device, sent with every request.</summary>
public class User
{
    public string SupplierCode { get; set; }
    public string DeviceId { get; set; }
    public string InstallId { get; set; }
    public string Version { get; set; }
    public string Application { get; set; }
    public List<Property> Properties { get; set; } = new List<Property>();
}

public class ActivateRequest
{
    public string SupplierCode { get; set; }
    public string UserId { get; set; }
    public string DeviceId { get; set; }
    public string Version { get; set; }
}

public class StatusRequest
{
    public User User { get; set; }
}

/// <summary>The envelope of every reply.</summary>
public class Response
{
    [JsonPropertyOrder(-1)] public Status Status { get; set; }
    [JsonPropertyOrder(-1)] public string Message { get; set; } = "";

    public static Response Refuse(string message) => new Response { Status = Status.Error, Message = message };
}

public class ActivateResponse : Response
{
    public SupplierInfo Supplier { get; set; }
    public ActivateResult Result { get; set; }
    public Prompt Prompt { get; set; }
    public UserConfiguration Configuration { get; set; }
    public string Description { get; set; }
}

public class SupplierInfo
{
    public string ServiceUrl { get; set; }
}

public class ActivateResult
{
    public string InstallId { get; set; }
    public string Application { get; set; }
    public List<Property> Properties { get; set; } = new List<Property>();
}

public class Asset
{
    public string Value { get; set; }
    public string FileName { get; set; }
}

public class UserConfiguration
{
    public List<Property> Properties { get; set; } = new List<Property>();
    public List<Asset> Assets { get; set; } = new List<Asset>();
}

public class StatusResponse : Response
{
    public bool LocallySet { get; set; }
    public bool Disabled { get; set; }
}

/// <summary>A question asked at activation; the app keeps the answer as the user property Key.</summary>
public class Prompt
{
    public string Key { get; set; }
    public string Text { get; set; }
}
