// Stand-in for the SalesForce instance the client in 001/002 talks to: OAuth password and SOAP login against the
// logins of data.json, SOQL queries over its records (with nextRecordsUrl paging), sObject create/read/update/delete,
// attachment bodies, and the Apex REST calls the client makes (technician check-in/out, inventory update).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    /// <summary>
    /// Serves the SalesForce login, query, sObject and Apex REST routes the client calls from the
    /// records in data.json. Unlike SalesForce, it checks no client id, secret or security token
    /// and never expires a session. It answers the same routes for any API version, but writes
    /// v43.0 into every url it returns.
    /// </summary>
    public static class SalesForceApi
    {
        public static void Map(WebApplication app, ServerData data)
        {
            var sf = new SalesForceInstance(data);
            app.MapPost("/services/oauth2/token", async (HttpRequest r) => sf.Token(r, await r.ReadFormAsync()));
            app.MapPost("/services/oauth2/revoke", async (HttpRequest r) => sf.Revoke((await r.ReadFormAsync())["token"]));
            app.MapPost("/services/Soap/u/{version}", async (HttpRequest r) => sf.Soap(r, await ReadText(r)));
            app.MapGet("/services/data/{version}/query", (HttpRequest r) => sf.Call(r, user => sf.Query(r.Query["q"])));
            app.MapGet("/services/data/{version}/query/{cursor}", (HttpRequest r, string cursor) => sf.Call(r, user => sf.NextPage(cursor)));
            app.MapGet("/services/data/{version}/sobjects/{obj}/{id}", (HttpRequest r, string obj, string id) => sf.Call(r, user => sf.Read(obj, id)));
            app.MapGet("/services/data/{version}/sobjects/{obj}/{id}/Body", (HttpRequest r, string obj, string id) => sf.Call(r, user => sf.Body(obj, id)));
            app.MapPost("/services/data/{version}/sobjects/{obj}", async (HttpRequest r, string obj) => sf.Call(r, await ReadJson(r), (user, body) => sf.Create(user, obj, body)));
            app.MapMethods("/services/data/{version}/sobjects/{obj}/{id}", new[] { "PATCH" }, async (HttpRequest r, string obj, string id) => sf.Call(r, await ReadJson(r), (user, body) => sf.Update(obj, id, body)));
            app.MapDelete("/services/data/{version}/sobjects/{obj}/{id}", (HttpRequest r, string obj, string id) => sf.Call(r, user => sf.Delete(obj, id)));
            app.MapPost("/services/apexrest/{name}", async (HttpRequest r, string name) => sf.Call(r, await ReadJson(r), (user, body) => sf.Apex(user, name, body)));
        }

        private static async Task<string> ReadText(HttpRequest r)
        {
            using var reader = new StreamReader(r.Body);
            return await reader.ReadToEndAsync();
        }

        private static async Task<JsonObject> ReadJson(HttpRequest r)
        {
            var text = await ReadText(r);
            return string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text) as JsonObject;
        }
    }

    /// <summary>The instance: sessions, query cursors and the records under "salesForce" in data.json.</summary>
    internal sealed class SalesForceInstance
    {
        private const string DataUrl = "/services/data/v43.0";
        private readonly ServerData _data;
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
        private readonly Dictionary<string, List<JsonNode>> _cursors = new Dictionary<string, List<JsonNode>>();
        private int _nextNumber;

        public SalesForceInstance(ServerData data)
        {
            _data = data;
        }

        private JsonNode Store => _data.Root["salesForce"];

        #region Sign-in

        public IResult Token(HttpRequest r, IFormCollection form)
        {
            // Only the password grant is served, and client_id and client_secret in the form are
            // ignored; SalesForce requires both for this grant and offers other grants too.
            if (form["grant_type"] != "password")
                return Json(new JsonObject { ["error"] = "unsupported_grant_type", ["error_description"] = "grant type not supported" }, 400);
            var userId = CheckLogin(form["username"], form["password"]);
            if (userId == null)
                return Json(new JsonObject { ["error"] = "invalid_grant", ["error_description"] = "authentication failure" }, 400);

            var self = Self(r);
            return Json(new JsonObject
            {
                ["access_token"] = StartSession(userId), ["instance_url"] = self,
                ["id"] = self + "/id/" + (string)Store["organisationId"] + "/" + userId, ["token_type"] = "Bearer",
                ["issued_at"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture),
                ["signature"] = Convert.ToBase64String(Guid.NewGuid().ToByteArray())
            }, 200);
        }

        public IResult Revoke(string token)
        {
            lock (_data.Lock)
            {
                if (token != null && _sessions.Remove(token)) return Results.Ok();
            }
            return Json(new JsonObject { ["error"] = "invalid_token", ["error_description"] = "invalid token" }, 400);
        }

        /// <summary>The partner API's login and logout calls.</summary>
        public IResult Soap(HttpRequest r, string xml)
        {
            XElement body;
            try
            {
                body = XDocument.Parse(xml).Descendants().First(e => e.Name.LocalName == "Body");
            }
            catch (Exception)
            {
                return SoapFault("soapenv:Client", "Unable to parse the request");
            }
            string Value(string name) => body.Document.Descendants().FirstOrDefault(e => e.Name.LocalName == name)?.Value;

            var call = body.Elements().FirstOrDefault()?.Name.LocalName;
            if (call == "login")
            {
                var userId = CheckLogin(Value("username"), Value("password"));
                if (userId == null)
                    return SoapFault("sf:INVALID_LOGIN", "INVALID_LOGIN: Invalid username, password, security token; or user locked out.");
                var self = Self(r);
                // The login result holds only passwordExpired, serverUrl, sessionId and userId,
                // while SalesForce's also carries fields such as sandbox, metadataServerUrl and
                // userInfo, which a client reading them finds absent here.
                return SoapResult("<loginResponse><result><passwordExpired>false</passwordExpired><serverUrl>" + self + "/services/Soap/u/43.0</serverUrl>"
                                  + "<sessionId>" + StartSession(userId) + "</sessionId><userId>" + userId + "</userId></result></loginResponse>");
            }
            if (call == "logout")
            {
                var token = Value("sessionId");
                lock (_data.Lock)
                {
                    if (token == null || !_sessions.Remove(token)) return SoapFault("sf:INVALID_SESSION_ID", "INVALID_SESSION_ID: Invalid Session ID found in SessionHeader");
                }
                return SoapResult("<logoutResponse/>");
            }
            return SoapFault("soapenv:Client", "No operation available for request " + call);
        }

        private string CheckLogin(string username, string password)
        {
            lock (_data.Lock)
            {
                var login = Store["logins"].AsArray().FirstOrDefault(l =>
                    string.Equals((string)l["username"], username, StringComparison.OrdinalIgnoreCase) && (string)l["password"] == password);
                return (string)login?["userId"];
            }
        }

        private string StartSession(string userId)
        {
            var token = (string)Store["organisationId"] + "!" + Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=');
            lock (_data.Lock)
            {
                _sessions[token] = userId;
            }
            return token;
        }

        private static string Self(HttpRequest r) => r.Scheme + "://" + r.Host;

        private static IResult SoapResult(string result) => Results.Text(
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?><soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns=\"urn:partner.soap.sforce.com\">"
            + "<soapenv:Body>" + result + "</soapenv:Body></soapenv:Envelope>", "text/xml", Encoding.UTF8);

        private static IResult SoapFault(string code, string message) => Results.Text(
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?><soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:sf=\"urn:fault.partner.soap.sforce.com\">"
            + "<soapenv:Body><soapenv:Fault><faultcode>" + code + "</faultcode><faultstring>" + System.Security.SecurityElement.Escape(message)
            + "</faultstring></soapenv:Fault></soapenv:Body></soapenv:Envelope>", "text/xml", Encoding.UTF8, 500);

        #endregion

        #region REST calls

        /// <summary>Runs a call for the session's user under the data lock; errors answer as SalesForce's error array.</summary>
        public IResult Call(HttpRequest r, Func<string, IResult> call) => Call(r, new JsonObject(), (user, body) => call(user));

        public IResult Call(HttpRequest r, JsonObject body, Func<string, JsonObject, IResult> call)
        {
            var auth = (string)r.Headers.Authorization ?? "";
            lock (_data.Lock)
            {
                if (!auth.StartsWith("Bearer ") || !_sessions.TryGetValue(auth.Substring(7), out var user))
                    return Error(401, "INVALID_SESSION_ID", "Session expired or invalid");
                if (body == null) return Error(400, "JSON_PARSER_ERROR", "The request body is not a JSON object");
                try
                {
                    return call(user, body);
                }
                catch (FormatException ex)
                {
                    return Error(400, "MALFORMED_QUERY", ex.Message);
                }
                catch (KeyNotFoundException ex)
                {
                    return Error(404, "NOT_FOUND", ex.Message);
                }
            }
        }

        public IResult Query(string soql)
        {
            var query = SoqlQuery.Parse(soql ?? "");
            // An unknown object in FROM answers here with MALFORMED_QUERY, because Call maps every
            // FormatException to that code, while SalesForce answers INVALID_TYPE.
            var table = Table(query.From) ?? throw new FormatException("sObject type '" + query.From + "' is not supported.");
            IEnumerable<JsonObject> rows = table.Select(n => n.AsObject()).Where(rec => query.Where(path => Resolve(query.From, rec, path)));
            foreach (var (field, descending) in query.OrderBy.AsEnumerable().Reverse())
            {
                rows = descending
                    ? rows.OrderByDescending(rec => Resolve(query.From, rec, field), NodeComparer.Instance)
                    : rows.OrderBy(rec => Resolve(query.From, rec, field), NodeComparer.Instance);
            }
            if (query.Limit.HasValue) rows = rows.Take(query.Limit.Value);

            // A selected field the record lacks, even a name no object defines, comes back as null
            // here, whereas SalesForce rejects an undefined field with INVALID_FIELD.
            var records = rows.Select(rec => (JsonNode)Shape(query.From, rec, query.Fields)).ToList();
            return Page(records, records.Count);
        }

        public IResult NextPage(string cursor)
        {
            if (!_cursors.Remove(cursor, out var records)) throw new KeyNotFoundException("The query locator is no longer valid");
            return Page(records, int.Parse(cursor.Substring(cursor.LastIndexOf('-') + 1)) + records.Count);
        }

        /// <summary>One batch of records; the rest waits under a cursor named in nextRecordsUrl.</summary>
        private IResult Page(List<JsonNode> records, int totalSize)
        {
            var batch = (int?)Store["queryBatchSize"] ?? 2000;
            var result = new JsonObject { ["totalSize"] = totalSize, ["done"] = records.Count <= batch, ["records"] = new JsonArray(records.Take(batch).ToArray()) };
            if (records.Count > batch)
            {
                var cursor = "01g" + (++_nextNumber).ToString("D12") + "-" + (totalSize - records.Count + batch);
                _cursors[cursor] = records.Skip(batch).ToList();
                // The locator path always carries v43.0, whatever version the query came in on,
                // where SalesForce keeps the version the caller used.
                result["nextRecordsUrl"] = DataUrl + "/query/" + cursor;
            }
            return Json(result, 200);
        }

        public IResult Read(string obj, string id)
        {
            var rec = Find(obj, id);
            // Only the fields stored on the record are returned, while a SalesForce read gives
            // every field of the object, with those holding no value as null.
            return Json(Shape(obj, rec, rec.Select(p => p.Key).ToList()), 200);
        }

        public IResult Body(string obj, string id)
        {
            var body = (string)Field(Find(obj, id), "Body") ?? throw new KeyNotFoundException("The record has no body");
            return Results.Bytes(Convert.FromBase64String(body), "application/octetstream");
        }

        public IResult Create(string user, string obj, JsonObject body)
        {
            var table = Table(obj) ?? throw new KeyNotFoundException("The requested resource does not exist");
            // Any field name in the body is stored as given, here and in Update, where SalesForce
            // rejects a field the object does not have.
            var id = Insert(obj, table, user, body);
            return Json(new JsonObject { ["id"] = id, ["success"] = true, ["errors"] = new JsonArray() }, 201);
        }

        public IResult Update(string obj, string id, JsonObject body)
        {
            var rec = Find(obj, id);
            foreach (var (name, value) in body.Where(p => !p.Key.Equals("Id", StringComparison.OrdinalIgnoreCase)).ToList())
            {
                Set(rec, name, value);
            }
            Set(rec, "LastModifiedDate", Now());
            return Results.NoContent();
        }

        public IResult Delete(string obj, string id)
        {
            var rec = Find(obj, id);
            // The record leaves data.json outright, while SalesForce moves a deleted record to the
            // Recycle Bin, where queryAll and undelete still reach it.
            rec.Parent.AsArray().Remove(rec);
            return Results.NoContent();
        }

        /// <summary>
        /// TechnicianCheckIn / TechnicianCheckOut mark the session user's contact; InventoryUpdate adds a price book
        /// item under a unit line of a case: a bundled product on the unit's bundle, a device serving the unit's
        /// device, and the case product line itself.
        /// </summary>
        public IResult Apex(string user, string name, JsonObject body)
        {
            if (name == "TechnicianCheckIn" || name == "TechnicianCheckOut")
            {
                var contactId = (string)Field(Find("User", user), "ContactId") ?? throw new KeyNotFoundException("The user has no technician contact");
                Set(Find("Contact", contactId), "Checked_In__c", name == "TechnicianCheckIn");
                return Success(contactId);
            }
            if (name == "InventoryUpdate")
            {
                var unit = body["mainObject"] ?? throw new FormatException("mainObject is required");
                var product = Find("Product2", (string)body["pricebookEntry"]?["Product2Id"]);
                var bundled = Insert("ALL_C_Bundled_Product__c", Table("ALL_C_Bundled_Product__c"), user, new JsonObject
                {
                    ["Name"] = Field(product, "Name")?.DeepClone(), ["Product__c"] = (string)product["Id"],
                    ["Anomaly_Product_Bundle__c"] = body["productBundleId"]?.DeepClone(), ["AXOrderType__c"] = Field(product, "AXOrderType__c")?.DeepClone()
                });
                var device = Insert("Device__c", Table("Device__c"), user, new JsonObject
                {
                    ["Name"] = Field(product, "Name")?.DeepClone(), ["Bundled_Product__c"] = bundled,
                    ["Service_Contract__c"] = unit["Device__c"]?.DeepClone(), ["Active__c"] = false
                });
                var line = Insert("Case_Product__c", Table("Case_Product__c"), user, new JsonObject
                {
                    ["Case__c"] = unit["Case__c"]?.DeepClone(), ["Case_Product__c"] = unit["Id"]?.DeepClone(), ["Device__c"] = device,
                    ["Bundled_Product__c"] = bundled, ["Quantity__c"] = body["quantity"]?.DeepClone(), ["Action__c"] = body["action"]?.DeepClone()
                });
                return Success(line);
            }
            throw new KeyNotFoundException("Could not find a match for URL /" + name);
        }

        #endregion

        #region Records

        private JsonArray Table(string obj)
        {
            return Store["records"].AsObject().FirstOrDefault(t => t.Key.Equals(obj, StringComparison.OrdinalIgnoreCase)).Value?.AsArray();
        }

        private JsonObject Find(string obj, string id)
        {
            var rec = Table(obj)?.Select(n => n.AsObject()).FirstOrDefault(n => (string)n["Id"] == id);
            return rec ?? throw new KeyNotFoundException("The requested resource does not exist");
        }

        /// <summary>A record of any object by its id, as a lookup field holds it.</summary>
        private (string Obj, JsonObject Rec) FindAny(string id)
        {
            foreach (var (obj, table) in Store["records"].AsObject())
            {
                var rec = table.AsArray().FirstOrDefault(n => (string)n["Id"] == id);
                if (rec != null) return (obj, rec.AsObject());
            }
            return (null, null);
        }

        private string Insert(string obj, JsonArray table, string user, JsonObject fields)
        {
            var first = (string)table.FirstOrDefault()?["Id"];
            // The id is 18 characters ending in a fixed AAA, not in the case checksum that ends a
            // SalesForce 18-character id.
            var id = (first?.Substring(0, 3) ?? "a0Z") + "N" + (++_nextNumber).ToString("D11") + "AAA";
            var rec = new JsonObject { ["Id"] = id, ["CreatedById"] = user, ["OwnerId"] = user, ["CreatedDate"] = Now(), ["LastModifiedDate"] = Now() };
            foreach (var (name, value) in fields.Where(p => !p.Key.Equals("Id", StringComparison.OrdinalIgnoreCase)).ToList())
            {
                Set(rec, name, value);
            }
            table.Add(rec);
            return id;
        }

        /// <summary>An empty text clears the field, as SalesForce stores it.</summary>
        private static void Set(JsonObject rec, string name, JsonNode value)
        {
            var key = rec.Select(p => p.Key).FirstOrDefault(k => k.Equals(name, StringComparison.OrdinalIgnoreCase)) ?? name;
            rec[key] = value is JsonValue v && v.TryGetValue<string>(out var text) && text.Length == 0 ? null : value?.DeepClone();
        }

        private static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'.000+0000'", CultureInfo.InvariantCulture);

        /// <summary>
        /// A field of a record. An attachment's Body reads as the url of its binary body, and BodyLength as its
        /// size, as queries return them.
        /// </summary>
        private static JsonNode Field(JsonObject rec, string name, string obj = null)
        {
            var node = rec.FirstOrDefault(p => p.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Value;
            if (!"Attachment".Equals(obj, StringComparison.OrdinalIgnoreCase) || node == null) return node;
            if (name.Equals("Body", StringComparison.OrdinalIgnoreCase)) return DataUrl + "/sobjects/Attachment/" + (string)rec["Id"] + "/Body";
            return node;
        }

        /// <summary>
        /// The value of a field path: "Contact.Name" follows the lookup ContactId, "Device__r.Asset__r.Name" follows
        /// Device__c then Asset__c; a path may start with the queried object's own name.
        /// </summary>
        private JsonNode Resolve(string obj, JsonObject rec, string path)
        {
            var segments = Segments(obj, path);
            for (var i = 0; i < segments.Length - 1 && rec != null; i++)
            {
                (obj, rec) = Related(obj, rec, segments[i]);
            }
            return rec == null ? null : Value(obj, rec, segments[segments.Length - 1]);
        }

        private JsonNode Value(string obj, JsonObject rec, string name)
        {
            if ("Attachment".Equals(obj, StringComparison.OrdinalIgnoreCase) && name.Equals("BodyLength", StringComparison.OrdinalIgnoreCase))
            {
                var body = (string)Field(rec, "Body");
                return body == null ? 0 : Convert.FromBase64String(body).Length;
            }
            return Field(rec, name, obj);
        }

        private (string Obj, JsonObject Rec) Related(string obj, JsonObject rec, string relationship)
        {
            var lookup = relationship.EndsWith("__r", StringComparison.OrdinalIgnoreCase)
                ? relationship.Substring(0, relationship.Length - 3) + "__c"
                : relationship + "Id";
            var id = Field(rec, lookup) is JsonValue v && v.TryGetValue<string>(out var text) ? text : null;
            return id == null ? (null, null) : FindAny(id);
        }

        private static string[] Segments(string obj, string path)
        {
            var segments = path.Split('.');
            return segments.Length > 1 && segments[0].Equals(obj, StringComparison.OrdinalIgnoreCase) ? segments.Skip(1).ToArray() : segments;
        }

        /// <summary>The selected fields of a record, related records nested under their relationship names.</summary>
        private JsonObject Shape(string obj, JsonObject rec, IEnumerable<string> fields)
        {
            var result = new JsonObject { ["attributes"] = Attributes(obj, rec) };
            foreach (var path in fields)
            {
                var segments = Segments(obj, path);
                var (target, curObj, cur) = (result, obj, rec);
                for (var i = 0; i < segments.Length - 1 && target != null; i++)
                {
                    if (!target.TryGetPropertyValue(segments[i], out var nested))
                    {
                        var (relObj, related) = Related(curObj, cur, segments[i]);
                        nested = related == null ? null : new JsonObject { ["attributes"] = Attributes(relObj, related) };
                        target[segments[i]] = nested;
                        (curObj, cur) = (relObj, related);
                    }
                    else if (nested != null)
                    {
                        (curObj, cur) = Related(curObj, cur, segments[i]);
                    }
                    target = nested as JsonObject;
                }
                if (target != null) target[segments[segments.Length - 1]] = Value(curObj, cur, segments[segments.Length - 1])?.DeepClone();
            }
            return result;
        }

        private static JsonObject Attributes(string obj, JsonObject rec) =>
            new JsonObject { ["type"] = obj, ["url"] = DataUrl + "/sobjects/" + obj + "/" + (string)rec["Id"] };

        private static IResult Success(string id) => Json(new JsonObject { ["id"] = id, ["success"] = true, ["errors"] = new JsonArray() }, 200);

        private static IResult Error(int status, string code, string message) =>
            Json(new JsonArray(new JsonObject { ["message"] = message, ["errorCode"] = code, ["fields"] = new JsonArray() }), status);

        private static IResult Json(JsonNode node, int status) => Results.Text(node.ToJsonString(), "application/json", Encoding.UTF8, status);

        #endregion
    }

    /// <summary>Orders field values as SOQL does: nulls first, then numbers, booleans or text (ignoring case).</summary>
    internal sealed class NodeComparer : IComparer<JsonNode>
    {
        public static readonly NodeComparer Instance = new NodeComparer();

        public int Compare(JsonNode x, JsonNode y)
        {
            if (x == null || y == null) return (x == null ? 0 : 1) - (y == null ? 0 : 1);
            if (SoqlQuery.Literal(x) is double a && SoqlQuery.Literal(y) is double b) return a.CompareTo(b);
            return string.Compare(SoqlQuery.Text(x), SoqlQuery.Text(y), StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// The SOQL the client builds: SELECT field paths FROM object [WHERE conditions joined by AND/OR, in brackets,
    /// with =, !=, LIKE and IN] [ORDER BY fields ASC|DESC] [LIMIT n].
    /// </summary>
    internal sealed class SoqlQuery
    {
        private readonly List<string> _tokens;
        private int _at;

        public List<string> Fields { get; } = new List<string>();
        public string From { get; private set; }
        public Func<Func<string, JsonNode>, bool> Where { get; private set; } = field => true;
        public List<(string Field, bool Descending)> OrderBy { get; } = new List<(string, bool)>();
        public int? Limit { get; private set; }

        private SoqlQuery(string text)
        {
            _tokens = Tokenize(text);
        }

        public static SoqlQuery Parse(string text)
        {
            var query = new SoqlQuery(text);
            query.Expect("SELECT");
            do
            {
                query.Fields.Add(query.Name());
            } while (query.Accept(","));
            query.Expect("FROM");
            query.From = query.Name();
            if (query.Accept("WHERE")) query.Where = query.Or();
            if (query.Accept("ORDER"))
            {
                query.Expect("BY");
                do
                {
                    var field = query.Name();
                    var descending = query.Accept("DESC");
                    if (!descending) query.Accept("ASC");
                    query.OrderBy.Add((field, descending));
                } while (query.Accept(","));
            }
            if (query.Accept("LIMIT")) query.Limit = int.Parse(query.Next(), CultureInfo.InvariantCulture);
            if (query._at < query._tokens.Count) throw new FormatException("unexpected token: '" + query._tokens[query._at] + "'");
            return query;
        }

        private Func<Func<string, JsonNode>, bool> Or()
        {
            var left = And();
            while (Accept("OR"))
            {
                var (a, b) = (left, And());
                left = field => a(field) || b(field);
            }
            return left;
        }

        private Func<Func<string, JsonNode>, bool> And()
        {
            var left = Condition();
            while (Accept("AND"))
            {
                var (a, b) = (left, Condition());
                left = field => a(field) && b(field);
            }
            return left;
        }

        private Func<Func<string, JsonNode>, bool> Condition()
        {
            if (Accept("("))
            {
                var inner = Or();
                Expect(")");
                return inner;
            }
            var name = Name();
            if (Accept("IN"))
            {
                Expect("(");
                var values = new List<object>();
                do
                {
                    values.Add(Value());
                } while (Accept(","));
                Expect(")");
                return field => values.Any(v => Equal(field(name), v));
            }
            if (Accept("LIKE"))
            {
                var pattern = new Regex("^" + Regex.Escape(Value() as string ?? "").Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                return field => field(name) != null && pattern.IsMatch(Text(field(name)));
            }
            // Only =, != and <> are compared here, so SOQL's <, <=, >, >=, NOT IN, INCLUDES and
            // EXCLUDES all fail as malformed.
            var op = Next();
            var value = Value();
            if (op == "=") return field => Equal(field(name), value);
            if (op == "!=" || op == "<>") return field => !Equal(field(name), value);
            throw new FormatException("unexpected token: '" + op + "'");
        }

        /// <summary>Text compares ignoring case; a checkbox that holds nothing counts as false.</summary>
        private static bool Equal(JsonNode node, object value)
        {
            var held = Literal(node);
            if (value is bool && held == null) held = false;
            if (held == null || value == null) return held == null && value == null;
            if (held is double a && value is double b) return a == b;
            if (held is bool || value is bool) return held.Equals(value);
            return string.Equals(Text(node), value.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        internal static object Literal(JsonNode node)
        {
            if (node is not JsonValue v) return null;
            if (v.TryGetValue<bool>(out var flag)) return flag;
            if (v.TryGetValue<double>(out var number)) return number;
            return v.TryGetValue<string>(out var text) ? text : null;
        }

        internal static string Text(JsonNode node) => node is JsonValue v && v.TryGetValue<string>(out var text) ? text : node?.ToJsonString();

        private object Value()
        {
            var token = Next();
            if (token.StartsWith("'")) return token.Substring(1);
            if (token.Equals("null", StringComparison.OrdinalIgnoreCase)) return null;
            if (token.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
            if (token.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
            // Date literals such as TODAY and unquoted date or datetime values fail here, though
            // SOQL accepts them.
            if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out var number)) return number;
            throw new FormatException("unexpected token: '" + token + "'");
        }

        private string Name()
        {
            var token = Next();
            if (!Regex.IsMatch(token, @"^[A-Za-z_][A-Za-z0-9_.]*$")) throw new FormatException("unexpected token: '" + token + "'");
            return token;
        }

        private string Next()
        {
            if (_at >= _tokens.Count) throw new FormatException("unexpected end of query");
            return _tokens[_at++];
        }

        private bool Accept(string keyword)
        {
            if (_at >= _tokens.Count || !_tokens[_at].Equals(keyword, StringComparison.OrdinalIgnoreCase)) return false;
            _at++;
            return true;
        }

        private void Expect(string keyword)
        {
            if (!Accept(keyword)) throw new FormatException("expecting '" + keyword + "'");
        }

        /// <summary>Names, numbers, operators, brackets and commas; a quoted text becomes a token starting with '.</summary>
        private static List<string> Tokenize(string text)
        {
            var tokens = new List<string>();
            for (var i = 0; i < text.Length;)
            {
                var c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '\'')
                {
                    var value = new StringBuilder("'");
                    for (i++; i < text.Length && text[i] != '\''; i++)
                    {
                        // A backslash keeps the next character as it is, so \n gives n, whereas
                        // SOQL reads \n, \t and the like as control characters.
                        if (text[i] == '\\' && i + 1 < text.Length) i++;
                        value.Append(text[i]);
                    }
                    if (i++ >= text.Length) throw new FormatException("unterminated text in query");
                    tokens.Add(value.ToString());
                }
                else if ("(),".IndexOf(c) >= 0)
                {
                    tokens.Add(c.ToString());
                    i++;
                }
                else if ("=!<>".IndexOf(c) >= 0)
                {
                    var length = i + 1 < text.Length && "=>".IndexOf(text[i + 1]) >= 0 && c != '=' ? 2 : 1;
                    tokens.Add(text.Substring(i, length));
                    i += length;
                }
                else
                {
                    var start = i;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.' || text[i] == '-' || text[i] == ':')) i++;
                    if (i == start) throw new FormatException("unexpected character '" + c + "'");
                    tokens.Add(text.Substring(start, i - start));
                }
            }
            return tokens;
        }
    }
}
