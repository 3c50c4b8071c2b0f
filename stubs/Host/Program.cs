// The app's start on the phone platform stand-in: starts the backend stand-in, points DataAccess
// at it, starts the app, shows the first screen, then runs the typed commands one a line.
using System;
using System.IO;
using Host;

var api = Environment.GetEnvironmentVariable("VELVOZO_API") ?? "http://127.0.0.1:5080/api/{0}";
var root = new Uri(api.Replace("{0}", "")).GetLeftPart(UriPartial.Authority);
var backend = Api.Server.Create(new[] { "--urls", root });
backend.StartAsync().Wait();
Velvozo.DataAccess.DataAccess.ApiUriObtetoProductos = api;
Velvozo.DataAccess.DataAccess.UriConexion = root + "/";

var properties = Environment.GetEnvironmentVariable("VELVOZO_PROPERTIES") ?? Path.Combine(Path.GetTempPath(), "velvozo", "properties.json");
var phone = Phone.Start(properties);
Console.WriteLine("commands: " + Phone.Commands);
Console.WriteLine(phone.Run("screen"));
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length > 0)
        Console.WriteLine(phone.Run(line));
}
backend.StopAsync().Wait();
