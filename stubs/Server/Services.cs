// Stands in for the Unity package's backend: the analytics, heatmap, assessment, multiplayer and AI
// services. The catalogues the admin web would fill (analytic topics and analytics, assessments with
// their questions and choices, app details) come from the CAFFEINE_SERVER_SEED file.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Mvc;

namespace Server
{
    static class Services
    {
        static long Players(JsonObject room) => Db.Of("remote-user").Count(u => Db.Num(u["RoomID"]) == Db.Num(room["ID"]));

        static IEnumerable<JsonObject> Of(string name, string field, long? value) => Db.Of(name).Where(o => Db.Num(o[field]) == value);

        /// <summary>
        /// The course record of a run, with the id its steps are stored under.
        /// </summary>
        static JsonObject Course(JsonObject create, Caller caller)
        {
            var course = (JsonObject)JsonNode.Parse(create.ToJsonString(), Db.Options);
            course["Analytic_ID"] = Db.NextId("course-step");
            course["Organization_ID"] = caller.OrganizationId;
            course["UserID"] = caller.UserId.ToString();
            course["NodeID"] = Db.Num(create["NodeID"]).ToString();
            foreach (var step in (course["Steps"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()) step["Analytic_ID"] = course["Analytic_ID"].DeepClone();
            Db.Of("course-step").Add(course);
            return course;
        }

        /// <summary>
        /// Percent of the assessment's questions whose last answer is the correct choice.
        /// </summary>
        static void Score(JsonObject attempt)
        {
            var questions = Of("assessment-question", "assessmentID", Db.Num(attempt["assessmentID"])).ToList();
            var answers = Of("user-assessment-response", "userAssessmentID", Db.Num(attempt["id"])).ToList();
            var correct = questions.Count(q => answers.LastOrDefault(a => Db.Num(a["assessmentQuestionID"]) == Db.Num(q["id"])) is JsonObject answer
                && Db.Num(answer["assessmentChoiceID"]) == Db.Num(q["correctChoiceID"]));
            attempt["score"] = questions.Count == 0 ? 0 : 100 * correct / questions.Count;
        }

        /// <summary>
        /// Open while the user has attempts left; no allowed number means no limit.
        /// </summary>
        static bool Open(JsonObject assessment, long userId)
        {
            var allowed = Db.Num(assessment["allowedAttempts"]) ?? 0;
            return allowed == 0 || Of("user-assessment", "userID", userId).Count(u => Db.Num(u["assessmentID"]) == Db.Num(assessment["id"])) < allowed;
        }

        public static void Map(RouteGroupBuilder api)
        {
            var v1 = api.MapGroup("/v1");
            // Analytics: the types are the value kinds the Analytic node sends; topics belong to a node by ParentId.
            v1.MapGet("/analytic-type", () => Results.Ok(new[] { "Int", "Float", "Bool", "String" }.Select((name, i) => new { ID = i + 1, Name = name })));
            v1.MapGet("/analytic-topic", () => Results.Ok(Db.Of("analytic-topic")));
            v1.MapGet("/analytic-topic/{nodeId}/node", (long nodeId) => Results.Ok(Of("analytic-topic", "ParentId", nodeId)));
            v1.MapGet("/analytic", () => Results.Ok(Db.Of("analytic")));
            v1.MapGet("/analytic/{nodeId}/node", (long nodeId) =>
            {
                var topics = Of("analytic-topic", "ParentId", nodeId).Select(t => Db.Num(t["Id"])).ToHashSet();
                return Results.Ok(Db.Of("analytic").Where(a => topics.Contains(Db.Num(a["AnalyticTopicId"]))));
            });
            v1.MapPost("/store-analytic", (JsonObject body, HttpContext context) =>
            {
                body["UserID"] = context.Me().UserId;
                Db.Of("store-analytic").Add(body);
                return Results.Ok();
            });
            v1.MapPost("/course-step", (JsonObject body, HttpContext context) => Results.Ok(Course(body, context.Me())));
            v1.MapPost("/course-step/batch", (JsonArray body, HttpContext context) => Results.Ok(body.OfType<JsonObject>().Select(c => Course(c, context.Me())).ToList()));

            // Heatmaps: a session sent again replaces the one with its SessionId.
            v1.MapPost("/session", (JsonObject body) =>
            {
                Db.Of("session").RemoveAll(s => (string)s["SessionId"] == (string)body["SessionId"]);
                Db.Of("session").Add(body);
                return Results.Ok();
            });
            v1.MapPost("/scene", (JsonObject body) =>
            {
                if (string.IsNullOrEmpty((string)body["ID"])) body["ID"] = Guid.NewGuid().ToString();
                Db.Of("scene").Add(body);
                return Results.Ok(body);
            });
            v1.MapPost("/scene/{id}", (string id, [FromBody] string obj) =>
            {
                if (Db.Of("scene").FirstOrDefault(s => (string)s["ID"] == id) is not JsonObject scene) return Results.NotFound();
                scene["Obj"] = obj;
                return Results.Ok();
            });

            // Assessments: attempts and answers of the signed-in user, scored against the catalogue.
            v1.MapGet("/assessment", (bool? onlyActive, HttpContext context) => Results.Ok(Db.Of("assessment").Where(a => onlyActive != true || Open(a, context.Me().UserId))));
            v1.MapGet("/assessment-question", () => Results.Ok(Db.Of("assessment-question")));
            v1.MapGet("/assessment-choice", () => Results.Ok(Db.Of("assessment-choice")));
            v1.MapGet("/user-assessment", (HttpContext context) => Results.Ok(Of("user-assessment", "userID", context.Me().UserId)));
            v1.MapPost("/user-assessment", (JsonObject body, HttpContext context) =>
            {
                if (Db.Find("assessment", Db.Num(body["assessmentID"]) ?? 0) == null) return Results.NotFound();
                body["id"] = Db.NextId("user-assessment");
                body["userID"] = context.Me().UserId;
                body["score"] = 0;
                Db.Of("user-assessment").Add(body);
                return Results.Ok(body);
            });
            v1.MapPost("/user-assessment-response", (JsonArray body, HttpContext context) =>
            {
                var responses = body.OfType<JsonObject>().ToList();
                var attempts = Of("user-assessment", "userID", context.Me().UserId).ToList();
                if (responses.Any(r => !attempts.Any(a => Db.Num(a["id"]) == Db.Num(r["userAssessmentID"])))) return Results.NotFound();
                Db.Of("user-assessment-response").AddRange(responses);
                attempts.ForEach(Score);
                return Results.Ok(true);
            });

            // Multiplayer: rooms count their users and refuse one past MaxPlayers.
            v1.MapGet("/remote-room", () => Results.Ok(Db.Of("remote-room")));
            v1.MapPost("/remote-room", (JsonObject body, HttpContext context) =>
            {
                body["ID"] = Db.NextId("remote-room");
                if (string.IsNullOrEmpty((string)body["Creator"])) body["Creator"] = context.Me().Email;
                body["CurrentPlayers"] = 0;
                Db.Of("remote-room").Add(body);
                return Results.Ok(body);
            });
            v1.MapGet("/remote-room/{id}", (long id) => Db.Find("remote-room", id) is JsonObject room ? Results.Ok(room) : Results.NotFound());
            v1.MapPut("/remote-room/{id}", (long id, JsonObject body) =>
            {
                if (Db.Find("remote-room", id) is not JsonObject room) return Results.NotFound();
                Db.Merge(room, body, "ID", "CurrentPlayers");
                return Results.Ok(room);
            });
            v1.MapDelete("/remote-room/{id}", (long id) =>
            {
                if (Db.Find("remote-room", id) is not JsonObject room) return Results.NotFound();
                Db.Of("remote-room").Remove(room);
                Db.Of("remote-user").RemoveAll(u => Db.Num(u["RoomID"]) == id);
                return Results.Ok(room);
            });
            v1.MapPost("/remote-user", (JsonObject body, HttpContext context) =>
            {
                if (Db.Find("remote-room", Db.Num(body["RoomID"]) ?? 0) is not JsonObject room) return Results.NotFound();
                if (Db.Num(room["MaxPlayers"]) is > 0 and var max && Players(room) >= max) return Results.Conflict();
                body["ID"] = Db.NextId("remote-user");
                if (Db.Num(body["UserID"]) is null or 0) body["UserID"] = context.Me().UserId;
                Db.Of("remote-user").Add(body);
                room["CurrentPlayers"] = Players(room);
                return Results.Ok(body);
            });
            v1.MapGet("/remote-user/{roomId}", (long roomId) => Results.Ok(Of("remote-user", "RoomID", roomId)));
            v1.MapPut("/remote-user/{id}", (long id, JsonObject body) =>
            {
                if (Db.Find("remote-user", id) is not JsonObject user) return Results.NotFound();
                Db.Merge(user, body, "ID", "RoomID", "UserID");
                return Results.Ok(user);
            });
            v1.MapDelete("/remote-user/{id}", (long id) =>
            {
                if (Db.Find("remote-user", id) is not JsonObject user) return Results.NotFound();
                Db.Of("remote-user").Remove(user);
                if (Db.Find("remote-room", Db.Num(user["RoomID"]) ?? 0) is JsonObject room) room["CurrentPlayers"] = Players(room);
                return Results.Ok(user);
            });
            var pulse = new Dictionary<string, string>();
            v1.MapPost("/pulse", () =>
            {
                var id = Guid.NewGuid().ToString();
                pulse[id] = "";
                return Results.Ok(new { ID = id });
            });
            v1.MapGet("/pulse/{id}", (string id) => pulse.TryGetValue(id, out var state) ? Results.Ok(state) : Results.NotFound());
            v1.MapPut("/pulse/{id}", (string id, [FromBody] string state) =>
            {
                if (!pulse.ContainsKey(id)) return Results.NotFound();
                pulse[id] = state;
                return Results.Ok(new { ID = id });
            });
            v1.MapDelete("/pulse/{id}", (string id) => pulse.Remove(id) ? Results.Ok(new { ID = id }) : Results.NotFound());

            // The AI service is not rebuilt: a completion answers with the last user message.
            api.MapPost("/ddd/completion/complete-text", (JsonObject body) =>
            {
                var content = (string)(body["Messages"] as JsonArray)?.OfType<JsonObject>().LastOrDefault(m => (string)m["Role"] == "user")?["Content"] ?? "";
                return Results.Ok(new
                {
                    ID = Guid.NewGuid().ToString(), Model = (string)body["ChatModel"], Object = "chat.completion", CreatedAt = DateTime.UtcNow,
                    Choices = new[] { new { Message = new { Role = "assistant", Content = content }, FinishReason = "stop", Index = 0 } }, Citations = Array.Empty<object>()
                });
            });
        }
    }
}
