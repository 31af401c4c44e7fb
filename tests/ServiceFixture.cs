using System;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Server;

namespace Tests
{
    /// <summary>
    /// The service stand-in with its sample data (or the data in dataFolder), on a free loopback
    /// port for one test class.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        private readonly WebApplication server;

        public string Url { get; }

        public ServiceFixture() : this(null)
        {
        }

        protected ServiceFixture(string dataFolder)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            server = ServerApp.Create(Url, dataFolder);
            server.StartAsync().GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            server.StopAsync().GetAwaiter().GetResult();
        }
    }
}
