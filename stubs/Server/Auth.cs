// Stands in for the Unity package's backend: the auth service (sign-in, tokens, organizations,
// providers, device codes) and the content service's account routes. Its sign-in is plain: it signs
// in the users it knows and issues JWTs whose payload is standard Base64 JSON of JwtClaims.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
    public record Caller(long UserId, long OrganizationId, string Email);

    static class Auth
    {
        class User { public long Id; public string Email, Password, FirstName, LastName, Pin; public bool Validated; public List<long> Organizations = new(); }
        class Organization { public long Id; public string Name; public long OwnerId; }
        class Login { public User User; public long? OrganizationId, LastOrganizationId; public bool Pin; public string Refresh; public long RefreshExp; public Dictionary<string, long> Access = new(); }
        class Passive { public User User; public DateTime ExpiresAt; }
        class Code { public string ClientInfo, Token; public DateTime ExpiresAt; }
        record Provider(string DisplayName, string Identifier);

        static readonly List<User> users = new();
        static readonly List<Organization> organizations = new();
        static readonly List<Login> logins = new();
        static readonly Dictionary<string, Passive> passives = new();
        static readonly Dictionary<string, Code> codes = new();
        static readonly byte[] key = RandomNumberGenerator.GetBytes(32);
        static long accessSeconds, refreshSeconds;
        static List<Provider> providers;

        static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        /// <summary>
        /// CAFFEINE_USER holds the known users, "email:password[:Organization,Organization…]", several
        /// separated by ';'. CAFFEINE_PROVIDERS holds the single sign-on providers, "domain=Display name;…".
        /// </summary>
        public static void AddKnownUsers(IConfiguration settings)
        {
            accessSeconds = long.Parse(settings["CAFFEINE_ACCESS_TOKEN_SECONDS"] ?? "3600");
            refreshSeconds = long.Parse(settings["CAFFEINE_REFRESH_TOKEN_SECONDS"] ?? "2592000");
            foreach (var entry in (settings["CAFFEINE_USER"] ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = entry.Split(':');
                AddUser(parts[0], parts[1], null, null, parts.Length > 2 ? parts[2] : parts[0]).Validated = true;
            }
            providers = (settings["CAFFEINE_PROVIDERS"] ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=')).Select(p => new Provider(p[1], p[0])).ToList();
        }

        static User AddUser(string email, string password, string firstName, string lastName, string organizationNames)
        {
            var user = new User { Id = Db.NextId("user"), Email = email, Password = password, FirstName = firstName, LastName = lastName };
            foreach (var name in organizationNames.Split(','))
            {
                var organization = organizations.FirstOrDefault(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));
                if (organization == null) organizations.Add(organization = new Organization { Id = Db.NextId("organization"), Name = name, OwnerId = user.Id });
                user.Organizations.Add(organization.Id);
            }
            users.Add(user);
            return user;
        }

        static User Known(string email) => users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));

        static string Token() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();

        static string Pin() => Random.Shared.Next(1000000).ToString("D6");

        /// <summary>
        /// Standard Base64 with the '=' padding trimmed, not the base64url alphabet of the JWT
        /// standard, so a header, payload or signature part can hold '+' and '/', and a reader has
        /// to restore the padding before decoding.
        /// </summary>
        static string Base64(object value) => Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(value)).TrimEnd('=');

        /// <summary>
        /// A new access token for the login, with the claims of its user and current organization.
        /// </summary>
        static object Issue(Login login)
        {
            var user = login.User;
            var organization = organizations.FirstOrDefault(o => o.Id == login.OrganizationId);
            var exp = Now + accessSeconds;
            var claims = new
            {
                LoginId = user.Id, UserId = user.Id, OrganizationId = organization?.Id, login.LastOrganizationId, OrganizationName = organization?.Name,
                user.Email, user.FirstName, user.LastName, PinAuthenticated = login.Pin, MultipleAccounts = user.Organizations.Count > 1,
                Exp = exp, RefreshTokenExp = login.RefreshExp, jti = Guid.NewGuid().ToString("N")
            };
            var unsigned = Base64(new { alg = "HS256", typ = "JWT" }) + "." + Base64(claims);
            var access = unsigned + "." + Convert.ToBase64String(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(unsigned))).TrimEnd('=');
            // Earlier access tokens of the login stay valid until they expire.
            foreach (var expired in login.Access.Where(a => a.Value <= Now).ToList()) login.Access.Remove(expired.Key);
            login.Access[access] = exp;
            return new { AccessToken = access, RefreshToken = login.Refresh };
        }

        static IResult Start(User user, bool pin = false)
        {
            var login = new Login { User = user, OrganizationId = user.Organizations[0], Pin = pin, Refresh = Token(), RefreshExp = Now + refreshSeconds };
            logins.Add(login);
            return Results.Ok(Issue(login));
        }

        static string Bearer(HttpContext context)
        {
            var header = context.Request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ") ? header[7..] : null;
        }

        static Login ByRefresh(HttpContext context) => logins.FirstOrDefault(l => l.Refresh == Bearer(context) && l.RefreshExp > Now);

        /// <summary>
        /// Accepts a live access token; one expired or revoked by sign-out is refused.
        /// </summary>
        public static bool SignIn(HttpContext context)
        {
            var login = logins.FirstOrDefault(l => l.Access.TryGetValue(Bearer(context) ?? "", out var exp) && exp > Now);
            context.Items["login"] = login;
            return login != null;
        }

        public static Caller Me(this HttpContext context)
        {
            var login = (Login)context.Items["login"];
            return new Caller(login.User.Id, login.OrganizationId ?? 0, login.User.Email);
        }

        static IResult Redeem(string token)
        {
            if (!passives.TryGetValue(token, out var passive) || passive.User == null || passive.ExpiresAt < DateTime.UtcNow) return Results.Unauthorized();
            passives.Remove(token);
            return Start(passive.User);
        }

        static Code Pending(string code) => codes.TryGetValue(code, out var pending) && pending.ExpiresAt > DateTime.UtcNow ? pending : null;

        public static void Map(RouteGroupBuilder open, RouteGroupBuilder signedIn)
        {
            open.MapGet("/auth-email/{email}", (string email) => Known(email) != null ? Results.Ok() : Results.NotFound());
            open.MapPost("/auth-email", (JsonObject body) =>
                Known((string)body["email"]) is { Validated: true } user && user.Password == (string)body["password"] ? Start(user) : Results.Unauthorized());
            // The e-mails the real service sends are written to the console.
            open.MapPost("/auth-email/{email}/reset", (string email) =>
            {
                if (Known(email) is not User user) return Results.NotFound();
                user.Pin = Pin();
                Console.WriteLine($"password reset: PIN {user.Pin} for {email}");
                return Results.Ok();
            });
            open.MapPost("/auth-pin", (JsonObject body) =>
            {
                if (users.FirstOrDefault(u => u.Validated && u.Pin != null && u.Pin == (string)body["pin"]) is not User user) return Results.Unauthorized();
                user.Pin = null;
                return Start(user, pin: true);
            });

            // Routes that carry the refresh token in place of the access token.
            open.MapPut("/auth-token", (HttpContext context) => ByRefresh(context) is Login login ? Results.Ok(Issue(login)) : Results.Unauthorized());
            open.MapDelete("/auth-token", (HttpContext context) => ByRefresh(context) is Login login && logins.Remove(login) ? Results.Ok() : Results.Unauthorized());
            open.MapGet("/organizations", (HttpContext context) => ByRefresh(context) is not Login login ? Results.Unauthorized() : Results.Ok(
                organizations.Where(o => login.User.Organizations.Contains(o.Id)).Select(o => new { OrganizationID = o.Id, OwnerLoginID = o.OwnerId, UserID = login.User.Id, o.Name })));
            open.MapPut("/organizations/{id}", (long id, HttpContext context) =>
            {
                if (ByRefresh(context) is not Login login) return Results.Unauthorized();
                if (!login.User.Organizations.Contains(id)) return Results.StatusCode(403);
                login.LastOrganizationId = login.OrganizationId;
                login.OrganizationId = id;
                return Results.Ok(Issue(login));
            });

            // Passive tokens: created for a provider sign-in or a device code, signed in by the
            // provider page or the approving device, then redeemed once.
            open.MapGet("/auth-token/{token}", (string token) => Redeem(token));
            open.MapGet("/auth-passive/{token}", (string token) => Redeem(token));
            open.MapGet("/providers/{domain?}", (string domain) => Results.Ok(providers.Where(p => domain == null || string.Equals(p.Identifier, domain, StringComparison.OrdinalIgnoreCase))));
            open.MapPost("/auth-provider", () =>
            {
                var token = Token();
                passives[token] = new Passive { ExpiresAt = DateTime.UtcNow.AddMinutes(10) };
                return Results.Ok(new { Token = token, passives[token].ExpiresAt });
            });
            // The provider's browser page: signs in a known user of the provider's domain.
            open.MapGet("/auth-provider/{identifier}", (string identifier, string token, string success, string error, string email) =>
            {
                var signedInUser = passives.TryGetValue(token ?? "", out var passive) && Known(email) is { Validated: true } user
                    && providers.Any(p => p.Identifier == identifier) && email.EndsWith("@" + identifier, StringComparison.OrdinalIgnoreCase);
                if (signedInUser) passive.User = Known(email);
                var target = signedInUser ? success : error;
                return !string.IsNullOrEmpty(target) ? Results.Redirect(target) : signedInUser ? Results.Text("Signed in: return to the editor.") : Results.Unauthorized();
            });
            open.MapPost("/auth-device", (JsonObject body) =>
            {
                foreach (var stale in codes.Where(c => c.Value.ExpiresAt < DateTime.UtcNow).ToList()) codes.Remove(stale.Key);
                string code;
                do code = Random.Shared.Next(10000).ToString("D4"); while (codes.ContainsKey(code));
                codes[code] = new Code { ClientInfo = (string)body?["ClientInfo"], ExpiresAt = DateTime.UtcNow.AddMinutes(10) };
                return Results.Ok(new { Code = code, codes[code].ExpiresAt });
            });
            // Token stays null until a signed-in device approves the code.
            open.MapGet("/auth-device/{code}", (string code) => Pending(code) is Code pending ? Results.Ok(new { pending.Token, pending.ExpiresAt }) : Results.NotFound());
            signedIn.MapGet("/auth-device/{code}/device", (string code) =>
                Pending(code) is Code pending ? Results.Ok(new { pending.ClientInfo, Code = code, pending.ExpiresAt }) : Results.NotFound());
            signedIn.MapPut("/auth-device/{code}", (string code, HttpContext context) =>
            {
                if (Pending(code) is not Code pending) return Results.NotFound();
                pending.Token = Token();
                passives[pending.Token] = new Passive { User = ((Login)context.Items["login"]).User, ExpiresAt = pending.ExpiresAt };
                return Results.Ok();
            });

            // Content service accounts: registration mails a PIN (written to the console) that validates it.
            open.MapPost("/register-user", (JsonObject body) =>
            {
                var email = (string)body["email"];
                if (string.IsNullOrEmpty(email)) return Results.BadRequest();
                if (Known(email) != null) return Results.Conflict();
                var organization = (string)(body["organization"] ?? body["companyName"]);
                var user = AddUser(email, (string)body["password"], (string)(body["first_name"] ?? body["firstName"]), (string)(body["last_name"] ?? body["lastName"]),
                    string.IsNullOrEmpty(organization) ? email : organization);
                user.Pin = Pin();
                Console.WriteLine($"register-user: PIN {user.Pin} for {email}");
                return Results.Ok(true);
            });
            open.MapPut("/register-user/{email}/{pin}", (string email, string pin) =>
            {
                if (Known(email) is not User user) return Results.NotFound();
                if (user.Pin == null || user.Pin != pin) return Results.BadRequest();
                user.Validated = true;
                user.Pin = null;
                return Results.Ok(true);
            });
            signedIn.MapDelete("/user-login-purge/{loginId}", (long loginId, HttpContext context) =>
            {
                var user = ((Login)context.Items["login"]).User;
                if (user.Id != loginId) return Results.StatusCode(403);
                users.Remove(user);
                logins.RemoveAll(l => l.User == user);
                return Results.Ok();
            });
        }
    }
}
