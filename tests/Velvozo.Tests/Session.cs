using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Host;
using Microsoft.AspNetCore.Builder;
using Velvozo.DataAccess;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Velvozo.Tests
{
    /// <summary>A fresh backend stand-in on a free port and the app started on the phone stand-in.</summary>
    public sealed class Session : IDisposable
    {
        readonly WebApplication backend;
        readonly string api;
        readonly string properties = Path.Combine(Path.GetTempPath(), "velvozo-tests", Guid.NewGuid() + ".json");

        public Phone Phone { get; private set; }

        /// <summary>The backend stand-in's data.</summary>
        public Api.Datos Data => (Api.Datos)backend.Services.GetService(typeof(Api.Datos));

        public Session()
        {
            backend = Api.Server.Create(new[] { "--urls", "http://127.0.0.1:0" });
            backend.StartAsync().Wait();
            var root = backend.Urls.First();
            DataAccess.DataAccess.ApiUriObtetoProductos = api = root + "/api/{0}";
            DataAccess.DataAccess.UriConexion = root + "/";
            Start();
        }

        /// <summary>Makes the backend's requests fail after the connection check passes (a port where
        /// nothing listens), or points them back at the backend.</summary>
        public void FailRequests(bool fail = true)
        {
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            DataAccess.DataAccess.ApiUriObtetoProductos = fail ? $"http://127.0.0.1:{port}/api/{{0}}" : api;
        }

        /// <summary>Asserts that the retry alert is shown with no loading popup left over it or under it.</summary>
        public void AssertAlertWithoutLoading(string message)
        {
            Assert.Contains("--- alert ---\nAtención\n" + message, Screen);
            Assert.DoesNotContain("PopUp_Loading", Screen);
        }

        /// <summary>Starts the app again on the same saved properties, as a new launch does.</summary>
        public Phone Start()
        {
            if (Phone != null)
                Assert.Empty(Phone.Errors);
            return Phone = Phone.Start(properties);
        }

        public string Screen => Phone.Screen;

        /// <summary>The first line of each list row shown, joined with commas.</summary>
        public string Rows()
        {
            var lines = Screen.Split('\n').Select(l => l.Trim()).ToList();
            return string.Join(",", lines.Select((l, i) => (l, i)).Where(x => x.l.StartsWith("row ") && x.l.EndsWith(":") && x.i + 1 < lines.Count).Select(x => lines[x.i + 1]));
        }

        /// <summary>Writes the saved properties as a previous run would have left them.</summary>
        public void SaveProperties(string json)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(properties));
            File.WriteAllText(properties, json);
        }

        public void SignIn(string email = "carlos@velvozo.example", string password = "clave123")
        {
            Phone.Type("EdTxtEmail", email);
            Phone.Type("EdTxtContrasenia", password);
            Phone.Toggle("SwchTAC");
            Phone.Tap("Iniciar sesión");
        }

        /// <summary>Signs in and opens a property's home, as choosing it does behind the licence check.</summary>
        public void Home(long idPropiedad = 1, string email = "carlos@velvozo.example", string password = "clave123")
        {
            SignIn(email, password);
            Phone.OpenProperty(idPropiedad);
            Assert.Contains("(Principal)", Screen);
        }

        public void Dispose()
        {
            backend.StopAsync().Wait();
            File.Delete(properties);
            Assert.Empty(Phone.Errors);
        }
    }
}
