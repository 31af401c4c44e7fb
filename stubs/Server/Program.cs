// Stand-in for the supplier's web service: the command-line entry point.
// Usage: Server [--urls http://127.0.0.1:5080]
namespace Server;

public static class Program
{
    public static void Main(string[] args)
    {
        string url = "http://127.0.0.1:5080";
        int at = Array.IndexOf(args, "--urls");
        if (at >= 0 && at + 1 < args.Length)
            url = args[at + 1];

        ServerApp.Create(url).Run();
    }
}
