// Stands in for the Unity package's backend: the content service (nodes of an organization, their
// assets, contact) and the transfer service with the storage its presigned addresses point at
// (multipart uploads checked by each part's MD5, downloads with Range and the file's MD5 as ETag).
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Microsoft.Net.Http.Headers;

namespace Server
{
    static class Content
    {
        record StoredFile(byte[] Data, DateTime Modified, string Md5);
        record Upload(string Key, ConcurrentDictionary<int, byte[]> Parts);

        const string Bucket = "caffeine-stand-in";
        // Storage is served outside the one-request gate, so a download left unread can't stall the rest.
        static readonly ConcurrentDictionary<string, StoredFile> files = new();
        static readonly ConcurrentDictionary<string, Upload> uploads = new();

        static JsonNode Meta(JsonObject record) =>
            record["MetaData"] is JsonValue value && value.TryGetValue(out string json) ? JsonNode.Parse(json, Db.Options) : null;

        static string DataType(JsonObject record) => (string)Meta(record)?["DataType"];

        /// <summary>
        /// A query "datatype:A,B" keeps the records of those data types; an empty one keeps all.
        /// </summary>
        static bool Matches(string query, JsonObject record) =>
            query?.StartsWith("datatype:") != true || query[9..].Split(',').Contains(DataType(record), StringComparer.OrdinalIgnoreCase);

        static bool Public(JsonObject node) => Meta(node)?["IsPublic"] is JsonValue value && value.TryGetValue(out bool isPublic) && isPublic;

        static List<JsonObject> Visible(HttpContext context, bool allowPublic) =>
            Db.Of("node").Where(n => Db.Num(n["OrganizationId"]) == context.Me().OrganizationId || allowPublic && Public(n)).ToList();

        static JsonObject Node(HttpContext context, long id, bool allowPublic) => Visible(context, allowPublic).FirstOrDefault(n => Db.Num(n["Id"]) == id);

        static JsonObject Asset(HttpContext context, long id) =>
            Db.Of("asset").FirstOrDefault(a => Db.Num(a["Id"]) == id && Node(context, Db.Num(a["NodeId"]) ?? 0, false) != null);

        static JsonObject RemoveAsset(JsonObject asset)
        {
            Db.Of("asset").Remove(asset);
            files.TryRemove((string)asset["Key"], out _);
            return asset;
        }

        /// <summary>
        /// A node of the caller's organization; the typed routes give it that data type and, for
        /// courses and templates, the GUID that names its scene.
        /// </summary>
        static IResult Create(HttpContext context, JsonObject body, string dataType)
        {
            var parent = Db.Num(body["ParentID"]);
            var template = Db.Num(body["TemplateID"]);
            if (parent != null && Node(context, parent.Value, true) == null || template != null && Node(context, template.Value, true) == null) return Results.NotFound();
            var metaData = new JsonObject { ["DataType"] = dataType };
            if (dataType != "CATEGORY") metaData["IdString"] = Guid.NewGuid().ToString();
            var now = DateTime.UtcNow;
            var node = new JsonObject(Db.Options)
            {
                ["Id"] = Db.NextId("node"), ["CreatedAt"] = now, ["UpdatedAt"] = now, ["Name"] = (string)body["Name"],
                ["OrganizationId"] = context.Me().OrganizationId, ["ParentId"] = parent, ["MetaData"] = dataType == null ? (string)body["MetaData"] : metaData.ToJsonString()
            };
            Db.Of("node").Add(node);
            return Results.Ok(node);
        }

        static string Md5(byte[] data) => Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();

        /// <summary>
        /// The address is the plain storage path and query, with no signature or expiry in it,
        /// unlike a presigned address, whose query carries both.
        /// </summary>
        static IResult Presign(HttpRequest request, string key, string query) =>
            Results.Ok(new { url = $"{request.Scheme}://{request.Host}/storage/{Uri.EscapeDataString(key)}{query}" });

        static IResult PresignUpload(HttpRequest request, string key, string uploadId, string query) =>
            uploads.TryGetValue(uploadId, out var upload) && upload.Key == key ? Presign(request, key, $"?uploadId={uploadId}{query}") : Results.NotFound();

        static IResult Xml(string root, params (string Name, string Value)[] fields) =>
            Results.Text(new XElement(root, fields.Select(f => new XElement(f.Name, f.Value))).ToString(), "application/xml");

        public static void Map(WebApplication app, RouteGroupBuilder api)
        {
            api.MapPost("/node-category", (JsonObject body, HttpContext context) => Create(context, body, "CATEGORY"));
            api.MapPost("/node-course/temp", (JsonObject body, HttpContext context) => Create(context, body, "COURSE"));
            api.MapPost("/node-template", (JsonObject body, HttpContext context) => Create(context, body, "COURSE_TEMPLATE"));
            api.MapPost("/node", (JsonObject body, HttpContext context) => Create(context, body, null));
            api.MapGet("/node/{id}", (long id, HttpContext context) => Node(context, id, true) is JsonObject node ? Results.Ok(node) : Results.NotFound());
            api.MapPut("/node/{id}", (long id, JsonObject body, HttpContext context) =>
            {
                if (Node(context, id, false) is not JsonObject node) return Results.NotFound();
                Db.Merge(node, body, "Id", "OrganizationId", "CreatedAt");
                node["UpdatedAt"] = DateTime.UtcNow;
                return Results.Ok(node);
            });
            api.MapDelete("/node/{id}", (long id, HttpContext context) =>
            {
                if (Node(context, id, false) is not JsonObject node) return Results.NotFound();
                Db.Of("node").Remove(node);
                Db.Of("asset").Where(a => Db.Num(a["NodeId"]) == id).ToList().ForEach(a => RemoveAsset(a));
                return Results.Ok(node);
            });
            api.MapGet("/node/{id}/children", (long id, HttpContext context) => Results.Ok(Visible(context, true).Where(n => Db.Num(n["ParentId"]) == id)));
            api.MapGet("/node-meta-query/{query?}", (string query, bool? allowPublic, HttpContext context) => Results.Ok(Visible(context, allowPublic == true).Where(n => Matches(query, n))));
            api.MapGet("/node-meta-data/DataType/{type}", (string type, HttpContext context) => Results.Ok(Visible(context, false).Where(n => DataType(n) == type)));
            api.MapGet("/node-meta-data/DataType/{type}/{parent}/children", (string type, long parent, HttpContext context) =>
                Results.Ok(Visible(context, false).Where(n => DataType(n) == type && Db.Num(n["ParentId"]) == parent)));

            api.MapPost("/asset", (JsonObject body, HttpContext context) =>
            {
                var nodeId = Db.Num(body["NodeID"]) ?? 0;
                if (Node(context, nodeId, false) == null) return Results.NotFound();
                var now = DateTime.UtcNow;
                var asset = new JsonObject(Db.Options)
                {
                    ["Id"] = Db.NextId("asset"), ["CreatedAt"] = now, ["UpdatedAt"] = now, ["Key"] = Guid.NewGuid().ToString("N"), ["Length"] = Db.Num(body["Length"]) ?? 0,
                    ["MetaData"] = body["MetaData"]?.DeepClone(), ["Name"] = (string)body["Name"], ["NodeId"] = nodeId, ["Version"] = 1
                };
                Db.Of("asset").Add(asset);
                return Results.Ok(asset);
            });
            api.MapPut("/asset/{id}", (long id, JsonObject body, HttpContext context) =>
            {
                if (Asset(context, id) is not JsonObject asset) return Results.NotFound();
                Db.Merge(asset, body, "Id", "Key", "NodeId", "CreatedAt", "Version");
                asset["Version"] = Db.Num(asset["Version"]) + 1;
                asset["UpdatedAt"] = DateTime.UtcNow;
                return Results.Ok(asset);
            });
            api.MapDelete("/asset/{id}", (long id, HttpContext context) => Asset(context, id) is JsonObject asset ? Results.Ok(RemoveAsset(asset)) : Results.NotFound());
            api.MapGet("/asset/{nodeId}/node", (long nodeId, HttpContext context) =>
                Node(context, nodeId, true) == null ? Results.NotFound() : Results.Ok(Db.Of("asset").Where(a => Db.Num(a["NodeId"]) == nodeId)));
            api.MapGet("/asset-meta-query/{query?}", (string query, bool? allowPublic, HttpContext context) =>
            {
                var nodes = Visible(context, allowPublic == true).Select(n => Db.Num(n["Id"])).ToHashSet();
                return Results.Ok(Db.Of("asset").Where(a => nodes.Contains(Db.Num(a["NodeId"])) && Matches(query, a)));
            });
            api.MapPost("/contact-us", (JsonObject body) =>
            {
                Db.Of("contact-us").Add(body);
                return Results.Ok(true);
            });

            // Transfer service: presigned addresses on this server's storage.
            api.MapGet("/file/{key}/presign-download", (string key, HttpRequest request) => Presign(request, key, ""));
            api.MapGet("/file/{key}/details", (string key) => files.TryGetValue(key, out var file)
                ? Results.Ok(new { contentLength = (long)file.Data.Length, contentType = "application/octet-stream", lastModified = file.Modified }) : Results.NotFound());
            api.MapGet("/presign-upload/init/{key}", (string key, HttpRequest request) => Presign(request, key, "?uploads"));
            api.MapGet("/presign-upload/part/{key}/{uploadId}/{part}", (string key, string uploadId, int part, HttpRequest request) =>
                PresignUpload(request, key, uploadId, $"&partNumber={part}"));
            api.MapGet("/presign-upload/complete/{key}/{uploadId}", (string key, string uploadId, HttpRequest request) => PresignUpload(request, key, uploadId, ""));
            api.MapGet("/presign-upload/abort/{key}/{uploadId}", (string key, string uploadId, HttpRequest request) => PresignUpload(request, key, uploadId, ""));

            // Storage: create, upload parts of, complete and abort a multipart upload; serve a file.
            app.MapPost("/storage/{key}", async (string key, HttpRequest request) =>
            {
                if (request.Query.ContainsKey("uploads"))
                {
                    var id = Guid.NewGuid().ToString("N");
                    uploads[id] = new Upload(key, new());
                    return Xml("InitiateMultipartUploadResult", ("Bucket", Bucket), ("Key", key), ("UploadId", id));
                }
                var uploadId = request.Query["uploadId"].ToString();
                if (!uploads.TryGetValue(uploadId, out var upload) || upload.Key != key) return Results.NotFound();
                var parts = (await XDocument.LoadAsync(request.Body, LoadOptions.None, default)).Root.Elements("Part")
                    .Select(p => (Number: int.Parse(p.Element("PartNumber").Value), ETag: p.Element("ETag")?.Value.Trim('"'))).ToList();
                if (parts.Count == 0 || parts.Any(p => !upload.Parts.TryGetValue(p.Number, out var data) || Md5(data) != p.ETag)) return Results.BadRequest();
                var bytes = parts.SelectMany(p => upload.Parts[p.Number]).ToArray();
                uploads.TryRemove(uploadId, out _);
                var file = files[key] = new StoredFile(bytes, DateTime.UtcNow, Md5(bytes));
                return Xml("CompleteMultipartUploadResult", ("Location", $"{request.Scheme}://{request.Host}/storage/{Uri.EscapeDataString(key)}"), ("Bucket", Bucket), ("Key", key), ("ETag", $"\"{file.Md5}\""));
            });
            app.MapPut("/storage/{key}", async (string key, HttpRequest request, HttpResponse response) =>
            {
                if (!uploads.TryGetValue(request.Query["uploadId"].ToString(), out var upload) || upload.Key != key || !int.TryParse(request.Query["partNumber"], out var number)) return Results.NotFound();
                using var buffer = new MemoryStream();
                await request.Body.CopyToAsync(buffer);
                upload.Parts[number] = buffer.ToArray();
                response.Headers.ETag = $"\"{Md5(upload.Parts[number])}\"";
                return Results.Ok();
            });
            app.MapDelete("/storage/{key}", (string key, HttpRequest request) => uploads.TryRemove(request.Query["uploadId"].ToString(), out _) ? Results.NoContent() : Results.NotFound());
            app.MapGet("/storage/{key}", (string key) => files.TryGetValue(key, out var file)
                ? Results.File(file.Data, "application/octet-stream", lastModified: file.Modified, entityTag: new EntityTagHeaderValue($"\"{file.Md5}\""), enableRangeProcessing: true)
                : Results.NotFound());
        }
    }
}
