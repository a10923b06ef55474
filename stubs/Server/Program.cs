// A stand-in, on this machine, for the security server and its media gateway. It listens on
// 127.0.0.1 at the address given by --urls and answers the calls the phone client makes, from
// the entities it loads from entities.json: sign-on, the help probe, entity fetch and query,
// licence details (every flag off), the event stream (server-sent events) and video frames it
// draws itself (MJPEG over the WebSocket transport); the modules' own calls stand in a file each
// (doors, hot lists, plate reports, maps, correlation, privileges, incidents, passwords, the
// General module's, an entity's relations, the phone's camera feed). An https address is served with a
// self-signed certificate made at start.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// Builds the server; --urls gives the address and --entities another entity file.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureHttpsDefaults(https => https.ServerCertificate = SelfSignedCertificate()));
            string file = builder.Configuration["entities"] ?? Path.Combine(AppContext.BaseDirectory, "entities.json");
            var store = new EntityStore(file);
            var feeds = new CameraFeeds(store);
            var stream = new EventStream(store, feeds);
            builder.Services.AddSingleton(store);
            builder.Services.AddSingleton(feeds);
            builder.Services.AddSingleton(stream);

            var app = builder.Build();
            app.Lifetime.ApplicationStopping.Register(stream.Close);
            app.UseWebSockets();
            // Every call but the server probes carries the credentials of a user of the file.
            app.Use(async (context, next) =>
            {
                string path = context.Request.Path.Value ?? "";
                if (!path.StartsWith("/serverInfo", StringComparison.OrdinalIgnoreCase))
                {
                    JsonObject user = store.Authenticate(context.Request.Headers.Authorization);
                    if (user == null)
                    {
                        await Refuse(context);
                        return;
                    }
                    context.Items["User"] = user;
                }
                await next();
                // A call the stand-in does not answer yet, to be added as the modules need it.
                if (context.GetEndpoint() == null)
                {
                    Console.WriteLine($"not served: {context.Request.Method} {path}{context.Request.QueryString}");
                }
            });

            Routes.Map(app, store, stream);
            MediaGateway.Map(app, store, stream);
            Doors.Map(app, store);
            Hotlists.Map(app, store);
            PlateReports.Map(app, store, stream);
            Maps.Map(app, store);
            Correlation.Map(app, store);
            Privileges.Map(app, store);
            Incidents.Map(app, store);
            Passwords.Map(app, store);
            General.Map(app, store, stream);
            Pictures.Map(app, store);
            Relations.Map(app, store);
            CameraReports.Map(app, store);
            CameraFeeds.Map(app, feeds);
            return app;
        }

        /// <summary>
        /// A certificate for 127.0.0.1, valid from yesterday for a year, that no authority signed.
        /// </summary>
        private static X509Certificate2 SelfSignedCertificate()
        {
            using var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var names = new SubjectAlternativeNameBuilder();
            names.AddIpAddress(System.Net.IPAddress.Loopback);
            request.CertificateExtensions.Add(names.Build());
            using var certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
            return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
        }

        /// <summary>
        /// A wrong user name or password: 401 with the logon result the client reads.
        /// </summary>
        private static Task Refuse(HttpContext context)
        {
            context.Response.StatusCode = StatusCodes.Status401Unauthorized;
            return context.Response.WriteAsJsonAsync(new JsonObject { ["LogonResult"] = "InvalidCredentials" });
        }
    }
}
