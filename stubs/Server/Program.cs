// Stands in for the Unity package's backend (config, auth, content, transfers, analytics, heatmaps,
// assessments, multiplayer, AI): one server on 127.0.0.1 serving the routes of the package's request
// classes, with an in-memory store doing the work.
using System.Text.Json.Nodes;
using Server;

var builder = WebApplication.CreateBuilder(args);
// The port comes from --urls (or ASPNETCORE_URLS), else from CAFFEINE_SERVER_PORT, else 5080; 0 picks a free one.
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:" + (builder.Configuration["CAFFEINE_SERVER_PORT"] ?? "5080"));
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();
Db.Load(app.Configuration);

// One request at a time, so the stores need no locks of their own (storage keeps its own).
var gate = new SemaphoreSlim(1, 1);
app.UseWhen(context => !context.Request.Path.StartsWithSegments("/storage"), branch => branch.Use(async (context, next) =>
{
    await gate.WaitAsync();
    try { await next(); } finally { gate.Release(); }
}));

// Config service: every environment's service bases point back at this server.
app.MapGet("/api/ddd/deployment/{environment}", (string environment, HttpRequest request) =>
{
    if (environment != "editor" && environment != "viewer") return Results.NotFound();
    var self = $"{request.Scheme}://{request.Host}";
    var uris = new { AIURI = self, AnalyticURI = self, AssessmentURI = self, AuthURI = self, ContentURI = self, HeatmapURI = self, MultiplayerURI = self, TransferURI = self };
    return Results.Ok(new { Local = uris, Development = uris, Staging = uris, Production = uris });
});
app.MapGet("/api/v2/app-details/{appKey}/store", (string appKey) =>
    Db.Seed["app-details"]?[appKey] is JsonObject details ? Results.Ok(details) : Results.NotFound());

var open = app.MapGroup("/api/v1");
var signedIn = app.MapGroup("/api").AddEndpointFilter(async (context, next) =>
    Auth.SignIn(context.HttpContext) ? await next(context) : Results.Unauthorized());
Auth.Map(open, signedIn.MapGroup("/v1"));
Content.Map(app, signedIn.MapGroup("/v1"));
Services.Map(signedIn);
app.Run();

namespace Server
{
    /// <summary>
    /// The in-memory store: JSON records per collection, with ids counted per collection, and the
    /// catalogues the admin web would fill, read from the JSON file CAFFEINE_SERVER_SEED names.
    /// </summary>
    static class Db
    {
        static readonly Dictionary<string, List<JsonObject>> collections = new();
        static readonly Dictionary<string, long> ids = new();
        public static readonly JsonNodeOptions Options = new() { PropertyNameCaseInsensitive = true };
        public static JsonObject Seed = new(Options);

        public static List<JsonObject> Of(string name) =>
            collections.TryGetValue(name, out var list) ? list : collections[name] = new List<JsonObject>();

        public static long NextId(string name) => ids[name] = ids.GetValueOrDefault(name) + 1;

        public static void Load(IConfiguration configuration)
        {
            Auth.AddKnownUsers(configuration);
            var path = configuration["CAFFEINE_SERVER_SEED"];
            if (string.IsNullOrEmpty(path)) return;
            Seed = (JsonObject)JsonNode.Parse(File.ReadAllText(path), Options);
            foreach (var (name, items) in Seed)
            {
                if (items is not JsonArray array) continue;
                foreach (var item in array.OfType<JsonObject>())
                {
                    Of(name).Add(item);
                    ids[name] = Math.Max(ids.GetValueOrDefault(name), Num(item["id"]) ?? 0);
                }
            }
        }

        /// <summary>
        /// A number or numeric string of a record, null when absent.
        /// </summary>
        public static long? Num(JsonNode node) => node != null && long.TryParse(node.ToString(), out var value) ? value : null;

        public static JsonObject Find(string name, long id) => Of(name).FirstOrDefault(o => Num(o["id"]) == id);

        /// <summary>
        /// Writes a record's fields over a stored one, keeping the fields named in keep.
        /// </summary>
        public static void Merge(JsonObject stored, JsonObject changes, params string[] keep)
        {
            foreach (var (key, value) in changes)
            {
                if (!keep.Contains(key, StringComparer.OrdinalIgnoreCase)) stored[key] = value?.DeepClone();
            }
        }
    }
}
