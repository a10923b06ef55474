// A stand-in, on this machine, for the security server and its media gateway. It listens on
// 127.0.0.1 at the address given by --urls and answers the calls the phone client makes, from
// the entities it loads from entities.json: sign-on, the help probe, entity fetch and query,
// licence details (every flag off), the event stream (server-sent events) and video frames it
// draws itself (MJPEG over the WebSocket transport).
using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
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
            string file = builder.Configuration["entities"] ?? Path.Combine(AppContext.BaseDirectory, "entities.json");
            var store = new EntityStore(file);
            var stream = new EventStream(store);
            builder.Services.AddSingleton(store);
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
            MediaGateway.Map(app, store);
            Doors.Map(app, store);
            Hotlists.Map(app, store);
            return app;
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
