// Replacement for the ValmeRio backend: hosts the endpoints of Api.cs on 127.0.0.1, in-process or alone.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ValmeRio.Server
{
    public static class BackendServer
    {
        static WebApplication _app;

        /// <summary>
        /// The state of the running server, fresh from seed.json at each start.
        /// </summary>
        public static State State { get; private set; }

        static string _baseUrl;

        /// <summary>
        /// Starts the server on 127.0.0.1 (port 0 picks a free one) and returns its base URL.
        /// </summary>
        public static async Task<string> StartAsync(int port = 0)
        {
            if (_app != null)
            {
                return _baseUrl;
            }
            State = State.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var app = builder.Build();
            app.MapGet("/{version}/asset/{id:int}", (int id) =>
            {
                var asset = State.Assets.FirstOrDefault(a => a.Id == id);
                return asset == null ? Results.NotFound() : Results.Text(asset.Content, asset.ContentType);
            });
            app.MapGet("/{version}/user/confirm", (string token) =>
            {
                lock (State)
                {
                    var account = State.Accounts.FirstOrDefault(a => token != null && a.ConfirmToken == token);
                    if (account == null)
                    {
                        return Results.NotFound("This link has expired.");
                    }
                    account.EmailConfirmed = true;
                    account.ConfirmToken = null;
                    return Results.Text("Your email address is verified.");
                }
            });
            app.MapPost("/{**path}", Handle);
            await app.StartAsync();
            _app = app;
            _baseUrl = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return _baseUrl;
        }

        public static async Task StopAsync()
        {
            if (_app != null)
            {
                await _app.StopAsync();
                await _app.DisposeAsync();
                _app = null;
            }
        }

        static async Task<IResult> Handle(HttpContext ctx, string path)
        {
            string prefix = GlobalConfig.APIVersion + "/";
            if (!Api.Posts.TryGetValue(path.StartsWith(prefix) ? path.Substring(prefix.Length) : path, out var handler))
            {
                return Results.NotFound();
            }
            // A JSON API: a body of another type is refused, as ASP.NET Core's [FromBody] refuses it.
            if (ctx.Request.ContentLength > 0 && ctx.Request.ContentType?.StartsWith("application/json") != true)
            {
                return Results.StatusCode(415);
            }
            string text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
            var call = new Call
            {
                Body = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text),
                Ip = ctx.Connection.RemoteIpAddress?.MapToIPv4().ToString() ?? "",
                BaseUrl = $"{ctx.Request.Scheme}://{ctx.Request.Host}"
            };
            JObject reply;
            int code = 200;
            lock (State)
            {
                string userId = ctx.Request.Headers["UserID"], token = ctx.Request.Headers["AuthenticationToken"];
                call.User = State.Accounts.FirstOrDefault(a => a.UserId.ToString() == userId && token != null && a.Tokens.Contains(token));
                try
                {
                    if (handler.Auth && call.User == null)
                    {
                        throw new Fail("Please log in.", code: 401);
                    }
                    reply = Api.Reply(handler.Run(State, call));
                }
                catch (Fail f)
                {
                    reply = new JObject { ["result"] = f.Result, ["message"] = f.Message };
                    code = f.Code;
                }
            }
            return Results.Content(reply.ToString(Formatting.None), "application/json", null, code);
        }

        /// <summary>
        /// dotnet run --project stubs/Server [port]; the port may also come from VALMERIO_SERVER_PORT.
        /// </summary>
        public static async Task Main(string[] args)
        {
            string port = args.FirstOrDefault() ?? Environment.GetEnvironmentVariable("VALMERIO_SERVER_PORT") ?? "5080";
            Console.WriteLine("ValmeRio backend listening on " + await StartAsync(int.Parse(port)));
            await _app.WaitForShutdownAsync();
        }
    }
}
