// Stand-in for the insurer's web API: the host. Every static method marked [Endpoint] in this
// assembly answers POST (and GET) requests on its path with the service's envelope:
// { api, version, status, errors: [{ code, message }], data }.
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http.Features;

namespace InsurerApi
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class EndpointAttribute : Attribute
    {
        public string Path { get; }

        /// <summary>Open endpoints need no session token.</summary>
        public bool Open { get; set; }

        public EndpointAttribute(string path) { Path = path; }
    }

    /// <summary>A refusal: the HTTP status and the service's error code and message.</summary>
    public class ApiError : Exception
    {
        public int Status { get; }
        public int Code { get; }

        public ApiError(int status, int code, string message) : base(message)
        {
            Status = status;
            Code = code;
        }
    }

    public static class Server
    {
        /// <summary>
        /// Starts the API on the given address (a port of 0 picks a free one) with the data of
        /// seed.json, or of seedPath when given.
        /// </summary>
        public static WebApplication Start(string url, string seedPath = null)
        {
            Store.Load(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            // Room for five attachments of 3 MB each, base64- and form-encoded.
            builder.Services.Configure<FormOptions>(options => options.ValueLengthLimit = 8 * 1024 * 1024);
            builder.WebHost.ConfigureKestrel(options => options.Limits.MaxRequestBodySize = 64 * 1024 * 1024);
            var app = builder.Build();
            foreach (MethodInfo method in typeof(Server).Assembly.GetTypes().SelectMany(type => type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                var endpoint = method.GetCustomAttribute<EndpointAttribute>();
                if (endpoint != null)
                {
                    app.MapMethods("/" + endpoint.Path, new[] { "GET", "POST" }, (HttpContext context) => Answer(context, method, endpoint.Open));
                }
            }
            app.Start();
            return app;
        }

        static async Task Answer(HttpContext context, MethodInfo method, bool open)
        {
            IResult answer;
            try
            {
                var call = await Call.Read(context, open);
                object result = method.Invoke(null, new object[] { call });
                answer = result as IResult ?? Envelope(200, null, result);
            }
            catch (Exception e) when ((e as TargetInvocationException)?.InnerException is ApiError || e is ApiError)
            {
                var error = (ApiError)(e as TargetInvocationException)?.InnerException ?? (ApiError)e;
                answer = Envelope(error.Status, error, null);
            }
            await answer.ExecuteAsync(context);
        }

        static IResult Envelope(int status, ApiError error, object data)
        {
            var errors = new JsonArray();
            if (error != null)
            {
                errors.Add(new JsonObject { ["code"] = error.Code, ["message"] = error.Message });
            }
            var envelope = new JsonObject
            {
                ["api"] = "insurer",
                ["version"] = 1,
                ["status"] = status,
                ["errors"] = errors,
                ["data"] = data == null ? null : (data as JsonNode)?.DeepClone() ?? JsonSerializer.SerializeToNode(data)
            };
            return Results.Content(envelope.ToJsonString(), "application/json", statusCode: status == 200 ? 200 : status);
        }
    }
}
