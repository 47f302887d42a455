// Stand-in for the TechnicianToolMobile web API: the Fleet, Config, Utilities, HelloWorld and SalesForceApi routes
// that ITechnicianToolMobileApiClient calls, working on the "mobileApi" records of data.json.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    /// <summary>
    /// Sign-in is a plain stand-in: stored users with passwords, any service hash signs in the user marked
    /// "SignsInByHash". Signed-in calls carry the x-auth token and x-accountid the sign-in handed out. The central
    /// SalesForce sign-in goes to the SalesForce part of this server.
    /// </summary>
    public static class MobileApi
    {
        static readonly string[] DiagnosticFields = { "VehicleMode", "LastTripDistance", "CurrentSubTripDistance", "Odometer", "EngineHours",
            "CanScriptDeviceName", "CanPicDriverVersion", "MobileDeviceDriverVersion", "GpsVelocity", "GpsNumOfSatellites", "GpsAgeOfData",
            "GsmQualityStatus", "Apn", "Msisdn", "Imsi", "Imei", "Speed", "SpeedCalibration", "Rpm", "RpmCalibration" };
        static readonly string[] DiagnosticDates = { "LastTripDate", "CanPicDriverUpdateDate", "MobileDeviceDriverUpdateDate", "LastConfigUpdateDate",
            "SpeedCalibrationDate", "RpmCalibrationDate" };
        static readonly HttpClient Http = new HttpClient();
        static readonly string[] AssetFields = { "Id", "Description", "RegistrationNumber", "Make", "Model", "Year", "VinNumber", "Colour", "FmVehicleId" };

        public static void Map(WebApplication app, ServerData data)
        {
            var sessions = new ConcurrentDictionary<string, JsonObject>();

            JsonArray List(string name) => data.Root["mobileApi"][name].AsArray();
            JsonNode Find(string list, object id, string key = "Id") => List(list).FirstOrDefault(n => Text(n[key]) == Text(id));

            JsonObject SignIn(JsonNode user)
            {
                var token = Guid.NewGuid().ToString("N");
                sessions[token] = user.AsObject();
                return new JsonObject { ["Status"] = 1, ["AccountId"] = user["AccountId"].DeepClone(), ["AuthToken"] = token, ["FullName"] = user["FullName"]?.DeepClone() };
            }

            // Runs work for a signed-in caller under the data lock; 401 without a valid x-auth/x-accountid pair.
            IResult SignedIn(HttpRequest request, Func<JsonObject, IResult> work)
            {
                JsonObject user;
                if (!sessions.TryGetValue(request.Headers["x-auth"].ToString(), out user) || request.Headers["x-accountid"].ToString() != Text(user["AccountId"]))
                {
                    return Results.Unauthorized();
                }
                lock (data.Lock)
                {
                    return work(user);
                }
            }

            // The asset with its mobile unit; a non-zero group id must be the asset's organisation or site.
            JsonNode Asset(long assetId, long groupId = 0)
            {
                var asset = Find("assets", assetId);
                return asset != null && (groupId == 0 || Text(asset["OrgId"]) == Text(groupId) || Text(asset["SiteId"]) == Text(groupId)) ? asset : null;
            }

            JsonArray Lines(JsonNode asset, bool frequencyOnly = false)
            {
                var unit = asset["MobileUnit"];
                var group = Find("configurationGroups", unit["ConfigurationGroupId"]);
                var lines = new JsonArray();
                foreach (var line in group["Lines"].AsArray().Where(l => !frequencyOnly || l["CanCalibrate"]?.GetValue<bool>() == true))
                {
                    var copy = line.DeepClone().AsObject();
                    copy["ConfigurationGroupId"] = group["Id"].DeepClone();
                    copy["ConfigurationGroupName"] = group["Name"].DeepClone();
                    copy["MobileUnitId"] = unit["Id"].DeepClone();
                    copy["OriginalConnection"] = (copy["OriginalConnection"] ?? copy["Connection"]).DeepClone();
                    lines.Add(copy);
                }
                return lines;
            }

            JsonObject AssetModel(JsonNode asset, HttpRequest request, int width = 500, int height = 500)
            {
                var model = new JsonObject();
                foreach (var name in AssetFields)
                {
                    model[name] = asset[name]?.DeepClone();
                }
                model["Organisation"] = Find("organisations", asset["OrgId"])?["Name"]?.DeepClone();
                model["Site"] = Find("sites", asset["SiteId"])?["Name"]?.DeepClone();
                if (asset["Image"] != null)
                {
                    model["ImageUrl"] = $"{request.Scheme}://{request.Host}/Fleet/AssetImage/assetId/{asset["Id"]}?imageWith={width}&imageHeight={height}";
                    model["ImageWith"] = width;
                    model["ImageHeight"] = height;
                }
                return model;
            }

            JsonObject InstallSummary(JsonNode asset) => new JsonObject
            {
                ["MobileDeviceId"] = asset["MobileUnit"]["Id"].DeepClone(), ["MobileDeviceName"] = asset["MobileUnit"]["Name"].DeepClone(),
                ["IMEINumber"] = asset["MobileUnit"]["Imei"].DeepClone(), ["DiagnosisType"] = asset["MobileUnit"]["DiagnosisType"].DeepClone(), ["InstallSummary"] = Lines(asset)
            };

            JsonObject ConfigurationGroupSummary(JsonNode asset) => new JsonObject
            {
                ["OrgId"] = asset["OrgId"].DeepClone(), ["AssetId"] = asset["Id"].DeepClone(), ["MobileDeviceId"] = asset["MobileUnit"]["Id"].DeepClone(),
                ["MobileDeviceType"] = asset["MobileUnit"]["Name"].DeepClone(), ["DiagnosisType"] = asset["MobileUnit"]["DiagnosisType"].DeepClone(),
                ["DeviceSerial"] = asset["MobileUnit"]["SerialNumber"].DeepClone(), ["ConfigurationStatus"] = asset["MobileUnit"]["ConfigurationStatus"].DeepClone(),
                ["ConfigurationGroup"] = Find("configurationGroups", asset["MobileUnit"]["ConfigurationGroupId"])["Name"].DeepClone(),
                ["DateUpdated"] = asset["MobileUnit"]["LastConfigUpdateDate"]?.DeepClone()
            };

            // HelloWorld
            app.MapMethods("/HelloWorld/ping", new[] { "GET", "POST" }, async (HttpRequest request) =>
                Alive("HelloWorld/ping", null, request.ContentLength > 0 ? (await JsonNode.ParseAsync(request.Body))?["ClientTimestamp"] : null));
            app.MapGet("/HelloWorld/pong/{arg1}", (string arg1) => Alive("HelloWorld/pong", arg1, null));
            app.MapGet("/HelloWorld/ip", (HttpContext context) => Alive("HelloWorld/ip", context.Connection.RemoteIpAddress?.ToString(), null));

            // Utilities: active while the given expiry date has not passed.
            app.MapGet("/Utilities/IsAppVersionActive/expiryDate/{expiryDate}", (string expiryDate) =>
            {
                DateTime expiry;
                if (!DateTime.TryParseExact(expiryDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out expiry))
                {
                    return Results.BadRequest("Validation Error: expiryDate must be yyyy-MM-dd");
                }
                return Json(expiry >= DateTime.Today ? "1" : "0");
            });

            // Sign-in and sign-out
            app.MapPost("/Fleet/Authenticate", (JsonObject body) =>
            {
                lock (data.Lock)
                {
                    var user = List("users").FirstOrDefault(u => u["Password"] != null && Text(u["Password"]) == Text(body["Password"])
                        && string.Equals(Text(u["Username"]), Text(body["Username"]), StringComparison.OrdinalIgnoreCase));
                    return Json(user == null ? new JsonObject { ["Status"] = 3 } : SignIn(user));
                }
            });
            app.MapPost("/Fleet/AuthenticateByHash", (JsonObject body) =>
            {
                lock (data.Lock)
                {
                    var user = List("users").FirstOrDefault(u => u["SignsInByHash"]?.GetValue<bool>() == true);
                    return Json(user == null || Text(body["Hash"]) is null or "0" ? new JsonObject { ["Status"] = 3 } : SignIn(user));
                }
            });
            app.MapDelete("/Fleet/Logout", (HttpRequest request) => SignedIn(request, user =>
            {
                sessions.TryRemove(request.Headers["x-auth"].ToString(), out _);
                return Results.Ok();
            }));
            // Central SalesForce sign-in: the platform signs in at the SalesForce server it is given and hands the session on.
            app.MapPost("/SalesForceApi/SalesForceLogin", async (JsonObject body) =>
            {
                var baseUrl = Text(body["ServerBaseUrl"]).TrimEnd('/');
                var response = await Http.PostAsync(baseUrl + "/services/oauth2/token", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["grant_type"] = "password", ["client_id"] = Text(body["ClientId"]), ["client_secret"] = Text(body["ClientSecret"]),
                    ["username"] = Text(body["Username"]), ["password"] = Text(body["Password"])
                }));
                if (!response.IsSuccessStatusCode)
                {
                    return Results.Unauthorized();
                }
                var token = JsonNode.Parse(await response.Content.ReadAsStringAsync());
                var userId = Text(token["id"]).Split('/').Last();
                var query = new HttpRequestMessage(HttpMethod.Get, Text(token["instance_url"]) + "/services/data/v43.0/query?q="
                    + Uri.EscapeDataString("SELECT Id, ContactId FROM User WHERE Id = '" + userId.Replace("\\", "\\\\").Replace("'", "\\'") + "'"));
                query.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Text(token["access_token"]));
                var user = JsonNode.Parse(await (await Http.SendAsync(query)).Content.ReadAsStringAsync())?["records"]?.AsArray().FirstOrDefault();
                return Json(new JsonObject
                {
                    ["Id"] = token["id"].DeepClone(), ["UserId"] = userId, ["TechnicianId"] = user?["ContactId"]?.DeepClone(), ["Username"] = body["Username"].DeepClone(),
                    ["ApiVersion"] = "v43.0", ["InstanceUrl"] = token["instance_url"].DeepClone(), ["AuthToken"] = token["access_token"].DeepClone()
                });
            });
            app.MapDelete("/SalesForceApi/SalesForceLogout", async (HttpRequest request) =>
            {
                var token = request.Headers["sf-authToken"].ToString();
                if (string.IsNullOrEmpty(token))
                {
                    return Results.Unauthorized();
                }
                var response = await Http.PostAsync(request.Headers["sf-instanceUrl"] + "/services/oauth2/revoke",
                    new FormUrlEncodedContent(new Dictionary<string, string> { ["token"] = token }));
                return response.IsSuccessStatusCode ? Results.Ok() : Results.Unauthorized();
            });
            app.MapGet("/Fleet/GetUserPermissions/userType/{userType}/siteId/{siteId}", (HttpRequest request) => SignedIn(request, user =>
            {
                var granted = user["Permissions"].AsArray().Select(Text).ToList();
                return Json(new JsonArray(List("permissions").Where(p => granted.Contains(Text(p["Id"]))).Select(p => p.DeepClone()).ToArray()));
            }));

            // Organisations, sites and assets
            app.MapGet("/Fleet/GetOrganisationsAndSites", (HttpRequest request) => SignedIn(request, user =>
                Json(new JsonObject { ["Organisations"] = List("organisations").DeepClone(), ["Sites"] = List("sites").DeepClone() })));
            app.MapPost("/Fleet/GetAssetSearch", (HttpRequest request, JsonObject body) => SignedIn(request, user =>
            {
                var text = Text(body["SearchText"]) ?? "";
                var found = List("assets").Where(a => Asset(a["Id"].GetValue<long>(), body["SiteId"].GetValue<long>()) != null
                    && new[] { a["Description"], a["RegistrationNumber"], a["VinNumber"], a["Make"], a["Model"], a["MobileUnit"]["Imei"] }
                        .Any(f => Text(f)?.Contains(text, StringComparison.OrdinalIgnoreCase) == true));
                return Json(new JsonArray(found.Select(a => (JsonNode)AssetModel(a, request)).ToArray()));
            }));
            app.MapGet("/Fleet/GetAssetSummary/assetId/{assetId}/imageWith/{imageWith}/imageHeight/{imageHeight}",
                (HttpRequest request, long assetId, int imageWith, int imageHeight) => SignedIn(request, user =>
                    Asset(assetId) is JsonNode asset ? Json(AssetModel(asset, request, imageWith, imageHeight)) : Results.NotFound()));
            app.MapPost("/Fleet/UploadAssetImage", (HttpRequest request, JsonObject body) => SignedIn(request, user =>
            {
                var asset = Asset(body["AssetId"].GetValue<long>());
                if (asset == null || body["ImageData"] == null)
                {
                    return Results.NotFound();
                }
                var png = Text(body["ImageType"]) is "1" || string.Equals(Text(body["ImageType"]), "PNG", StringComparison.OrdinalIgnoreCase);
                asset["Image"] = new JsonObject { ["Type"] = png ? "png" : "jpeg", ["Data"] = body["ImageData"].DeepClone() };
                return Json(AssetModel(asset, request, body["ImageWith"]?.GetValue<int>() ?? 500, body["ImageHeight"]?.GetValue<int>() ?? 500));
            }));
            app.MapGet("/Fleet/AssetImage/assetId/{assetId}", (long assetId) =>
            {
                lock (data.Lock)
                {
                    var image = Asset(assetId)?["Image"];
                    return image == null ? Results.NotFound() : Results.File(Convert.FromBase64String(Text(image["Data"])), "image/" + Text(image["Type"]));
                }
            });
            app.MapPost("/Fleet/GetAssetDiagnosticInfo", (HttpRequest request, JsonObject body) => SignedIn(request, user =>
            {
                var asset = Asset(long.Parse(Text(body["Param2"]) ?? "0"), long.Parse(Text(body["Param1"]) ?? "0"));
                if (asset == null)
                {
                    return Results.NotFound();
                }
                var unit = asset["MobileUnit"];
                var now = Zoned(DateTime.Now.ToString("s"));
                var diagnostic = new JsonObject { ["UnitDateTime"] = now, ["AdjustedUnitDateTime"] = now.DeepClone(), ["IsEngineHoursEnabled"] = unit["EngineHoursEnabled"]?.DeepClone() };
                foreach (var name in DiagnosticFields.Where(n => unit[n] != null))
                {
                    diagnostic[name] = unit[name].DeepClone();
                }
                foreach (var name in DiagnosticDates.Where(n => unit[n] != null))
                {
                    diagnostic[name] = Zoned(Text(unit[name]));
                }
                diagnostic["DriverName"] = Find("drivers", asset["DriverId"], "DriverId")?["Name"]?.DeepClone();
                diagnostic["GroupCollection"] = Lines(asset);
                return Json(diagnostic);
            }));

            // Mobile unit configuration: an update keeps the values it is sent, the next get returns them.
            app.MapPost("/Fleet/GetMobileUnitConfiguration/groupId/{groupId}/assetId/{assetId}", (HttpRequest request, long groupId, long assetId) => SignedIn(request, user =>
                Asset(assetId, groupId) is JsonNode asset
                    ? Json(new JsonObject { ["Odometer"] = asset["MobileUnit"]["Odometer"]?.DeepClone(), ["EngineHours"] = asset["MobileUnit"]["EngineHours"]?.DeepClone(), ["GroupCollection"] = Lines(asset, true) })
                    : Results.NotFound()));
            app.MapPost("/Fleet/UpdateMobileUnitConfiguration/groupId/{groupId}/assetId/{assetId}", (HttpRequest request, long groupId, long assetId, JsonObject body) => SignedIn(request, user =>
            {
                var asset = Asset(assetId, groupId);
                if (asset == null)
                {
                    return Results.NotFound();
                }
                foreach (var name in new[] { "Odometer", "EngineHours" }.Where(n => body[n] != null))
                {
                    asset["MobileUnit"][name] = body[name].DeepClone();
                }
                return Results.Ok();
            }));

            // Config
            app.MapGet("/Config/IsEngineHoursEnabled/assetId/{assetId}", (HttpRequest request, long assetId) => SignedIn(request, user =>
                Asset(assetId) is JsonNode asset ? Json(asset["MobileUnit"]["EngineHoursEnabled"]?.GetValue<bool>() == true ? "true" : "false") : Results.NotFound()));
            app.MapGet("/Config/GetInstallSummary/orgId/{orgId}/assetId/{assetId}", (HttpRequest request, long orgId, long assetId) => SignedIn(request, user =>
                Asset(assetId, orgId) is JsonNode asset ? Json(InstallSummary(asset)) : Results.NotFound()));
            app.MapGet("/Config/GetConfigurationGroupSummary/orgId/{orgId}/assetId/{assetId}", (HttpRequest request, long orgId, long assetId) => SignedIn(request, user =>
                Asset(assetId, orgId) is JsonNode asset ? Json(ConfigurationGroupSummary(asset)) : Results.NotFound()));
            app.MapGet("/Config/GetPeripherialStatusInfo/orgId/{orgId}/assetId/{assetId}", (HttpRequest request, long orgId, long assetId) => SignedIn(request, user =>
                Asset(assetId, orgId) is JsonNode asset
                    ? Json(new JsonArray(Lines(asset).Select(l => (JsonNode)new JsonObject { ["Id"] = l["SortOrder"].DeepClone(), ["WirePath"] = l["WireIconPath"].DeepClone(),
                        ["Line"] = l["WireName"].DeepClone(), ["Connection"] = l["Connection"].DeepClone(), ["Voltage"] = l["VoltageValue"]?.DeepClone() }).ToArray()))
                    : Results.NotFound()));
            app.MapGet("/Config/GetAddionalDeviceDetails/assetId/{assetId}", (HttpRequest request, long assetId, long orgId) => SignedIn(request, user =>
                Asset(assetId, orgId) is JsonNode asset ? Json(new JsonObject
                {
                    ["AssetId"] = assetId, ["MobileDeviceId"] = asset["MobileUnit"]["Id"].DeepClone(), ["MobileDeviceType"] = asset["MobileUnit"]["Name"].DeepClone(),
                    ["ConfigGroupName"] = Find("configurationGroups", asset["MobileUnit"]["ConfigurationGroupId"])["Name"].DeepClone(),
                    ["SerialNumber"] = asset["MobileUnit"]["SerialNumber"].DeepClone(), ["ImeiNumber"] = asset["MobileUnit"]["Imei"].DeepClone(),
                    ["StarterCut"] = asset["MobileUnit"]["StarterCut"]?.DeepClone()
                }) : Results.NotFound()));

            // The asset menu's routes (the Common routes of the Mobile API): trips and their events, comms logs, IMEI
            // assignment, configuration compile and upload, firmware update, asset details. Times in the data are UTC.
            JsonObject FullAssetModel(JsonNode asset, HttpRequest request)
            {
                var model = AssetModel(asset, request);
                model["SiteId"] = asset["SiteId"].DeepClone();
                model["Imei"] = asset["MobileUnit"]?["Imei"]?.DeepClone();
                return model;
            }

            IEnumerable<JsonNode> Trips(long assetId) => List("trips").Where(t => Text(t["AssetId"]) == Text(assetId)).OrderByDescending(t => Time(t["Start"]));

            // The events that started in the range; active ones have not ended.
            JsonArray Events(long assetId, DateTime from, DateTime to, bool activeOnly) => new JsonArray(List("events")
                .Where(e => Text(e["AssetId"]) == Text(assetId) && Time(e["Start"]) >= from && Time(e["Start"]) <= to && (!activeOnly || e["End"] == null))
                .Select(e => (JsonNode)new JsonObject
                {
                    ["StartDateTime"] = e["Start"].DeepClone(), ["EndDateTime"] = e["End"]?.DeepClone(), ["EventTypeId"] = e["EventTypeId"].DeepClone(),
                    ["EventDiscription"] = e["Description"].DeepClone(), ["Duration"] = (e["End"] == null ? TimeSpan.Zero : Time(e["End"]) - Time(e["Start"])).ToString(),
                    ["ReturnValue"] = e["ReturnValue"]?.DeepClone(), ["PositionSource"] = e["PositionSource"]?.DeepClone(), ["IsActiveEvent"] = e["End"] == null
                }).ToArray());

            // A message to the unit, logged with its first status.
            void Log(JsonNode asset, int type, string subType, string value) => List("commsLogs").Add(new JsonObject
            {
                ["AssetId"] = asset["Id"].DeepClone(), ["Type"] = type, ["SubType"] = subType, ["Status"] = "Created", ["Date"] = DateTime.UtcNow.ToString("s"), ["Value"] = value
            });

            app.MapGet("/Fleet/GetLastTripsForAsset/orgId/{orgId}/assetId/{assetId}/quantity/{quantity}", (HttpRequest request, long orgId, long assetId, int quantity) => SignedIn(request, user =>
                Asset(assetId, orgId) == null ? Results.NotFound() : Json(new JsonArray(Trips(assetId).Take(quantity).Select(t =>
                {
                    var events = Events(assetId, Time(t["Start"]), Time(t["End"]), false);
                    return (JsonNode)new JsonObject
                    {
                        ["StartPosition"] = t["StartPosition"].DeepClone(), ["EndPosition"] = t["EndPosition"].DeepClone(), ["StartDateTime"] = Utc(t["Start"]),
                        ["EndDateTime"] = Utc(t["End"]), ["Duration"] = (Time(t["End"]) - Time(t["Start"])).ToString(), ["Distance"] = t["Distance"].DeepClone(),
                        ["MaxSpeed"] = t["MaxSpeed"].DeepClone(), ["NumEvents"] = events.Count, ["eventsList"] = events
                    };
                }).ToArray()))));
            app.MapGet("/Fleet/GetLastTripForAsset/orgId/{orgId}/assetId/{assetId}", (HttpRequest request, long orgId, long assetId) => SignedIn(request, user =>
            {
                var asset = Asset(assetId, orgId);
                var trip = asset == null ? null : Trips(assetId).FirstOrDefault();
                return trip == null ? Results.NotFound() : Json(new JsonObject
                {
                    ["TripId"] = trip["Id"].DeepClone(), ["TripStart"] = Utc(trip["Start"]), ["TripEnd"] = Utc(trip["End"]), ["AssetId"] = assetId,
                    ["DriverId"] = asset["DriverId"].DeepClone(), ["DriverName"] = Find("drivers", asset["DriverId"], "DriverId")?["Name"]?.DeepClone(),
                    ["SubTrips"] = new JsonArray(new JsonObject
                    {
                        ["TripId"] = trip["Id"].DeepClone(), ["Sequence"] = 1, ["Start"] = Utc(trip["Start"]), ["End"] = Utc(trip["End"]),
                        ["Duration"] = (Time(trip["End"]) - Time(trip["Start"])).ToString(), ["Distance"] = trip["Distance"].DeepClone(), ["MaxSpeed"] = trip["MaxSpeed"].DeepClone()
                    })
                });
            }));
            // The summary of the asset's trip within the range.
            app.MapGet("/Fleet/GetTripSummaryText/assetId/{assetId}/from/{from}/to/{to}", (HttpRequest request, long assetId, string from, string to) => SignedIn(request, user =>
            {
                var trip = Trips(assetId).FirstOrDefault(t => Time(t["Start"]) >= Time(from) && Time(t["End"]) <= Time(to));
                if (trip == null)
                {
                    return Results.NotFound();
                }
                JsonNode Token(string token, object value, string unit = null) => new JsonObject { ["Token"] = token, ["Value"] = Text(value), ["ValueUnit"] = unit };
                return Json(new JsonObject
                {
                    ["Template"] = "From [start] to [end]: [distance] in [duration], top speed [speed], [events] events.",
                    ["TemplateReplacements"] = new JsonArray(Token("[start]", trip["StartPosition"]), Token("[end]", trip["EndPosition"]), Token("[distance]", trip["Distance"], "km"),
                        Token("[duration]", Time(trip["End"]) - Time(trip["Start"])), Token("[speed]", trip["MaxSpeed"], "km/h"),
                        Token("[events]", Events(assetId, Time(trip["Start"]), Time(trip["End"]), false).Count))
                });
            }));
            foreach (var (method, activeOnly) in new[] { ("GetEventsFromRange", false), ("GetActiveEventsFromRange", true) })
            {
                app.MapGet("/Fleet/" + method + "/groupId/{groupId}/assetId/{assetId}/events/range/{from}/{to}", (HttpRequest request, long groupId, long assetId, string from, string to) => SignedIn(request, user =>
                    Asset(assetId, groupId) == null ? Results.NotFound() : Json(Events(assetId, Time(from), Time(to), activeOnly))));
            }
            app.MapGet("/Fleet/GetPreDiagnosticsInfo/groupId/{groupId}/assetId/{assetId}", (HttpRequest request, long groupId, long assetId) => SignedIn(request, user =>
                Asset(assetId, groupId) is JsonNode asset ? Json(new JsonObject
                {
                    ["assetModel"] = FullAssetModel(asset, request), ["installSummaryModel"] = InstallSummary(asset), ["configGroupSummaryModel"] = ConfigurationGroupSummary(asset)
                }) : Results.NotFound()));
            // A site given must be one of the asset's organisation.
            app.MapPost("/Fleet/UpdateAssetDetails", (HttpRequest request, JsonObject body) => SignedIn(request, user =>
            {
                var asset = Asset(body["Id"].GetValue<long>());
                var site = body["SiteId"] == null ? null : Find("sites", body["SiteId"]);
                if (asset == null || (body["SiteId"] != null && Text(site?["OrgId"]) != Text(asset["OrgId"])))
                {
                    return Results.NotFound();
                }
                foreach (var name in AssetFields.Skip(1).Append("SiteId").Where(n => body[n] != null))
                {
                    asset[name] = body[name].DeepClone();
                }
                return Json(FullAssetModel(asset, request));
            }));

            // The last statuses of the messages of the types asked for, newest first.
            app.MapGet("/Config/GetLastMessageStatusesForTypes/orgId/{orgId}/assetId/{assetId}/requestFlags{requestFlags}", (HttpRequest request, long orgId, long assetId, int requestFlags) => SignedIn(request, user =>
            {
                var unit = Asset(assetId, orgId)?["MobileUnit"];
                if (unit == null)
                {
                    return Results.NotFound();
                }
                JsonArray Logs(Func<int, bool> ofType) => new JsonArray(List("commsLogs")
                    .Where(l => Text(l["AssetId"]) == Text(assetId) && (l["Type"].GetValue<int>() & requestFlags) != 0 && ofType(l["Type"].GetValue<int>()))
                    .OrderByDescending(l => Time(l["Date"]))
                    .Select(l => (JsonNode)new JsonObject
                    {
                        ["AssetId"] = assetId, ["MobileDeviceId"] = unit["Id"].DeepClone(), ["MobileDeviceType"] = unit["Name"].DeepClone(),
                        ["SerialNumber"] = unit["SerialNumber"].DeepClone(), ["ImeiNumber"] = unit["Imei"].DeepClone(), ["MessageSubTypeStr"] = l["SubType"].DeepClone(),
                        ["ZonedMessageStatusDate"] = l["Date"].DeepClone(), ["MessageStatusStr"] = l["Status"].DeepClone(), ["Value"] = l["Value"]?.DeepClone()
                    }).ToArray());
                return Json(new JsonObject { ["FirmwareUploadLogs"] = Logs(t => t == 1), ["ConfigurationUploadLogs"] = Logs(t => t == 2), ["MobileCommandsUploadLogs"] = Logs(t => t > 2) });
            }));
            // The unit keeps its IMEI, takes one no other unit has, or has none to take it.
            app.MapPost("/Config/AllocateIMEI/groupId/{groupId}/assetId/{assetId}/imei/{imei}", (HttpRequest request, long groupId, long assetId, string imei) => SignedIn(request, user =>
            {
                var asset = Asset(assetId, groupId);
                if (asset == null)
                {
                    return Results.NotFound();
                }
                var unit = asset["MobileUnit"];
                var status = unit == null ? AssignImei.MobileUnitNotFound
                    : Text(unit["Imei"]) == imei ? AssignImei.AlreadyBoundToSameServerUnit
                    : List("assets").Any(a => Text(a["MobileUnit"]?["Imei"]) == imei) ? AssignImei.AlreadyAssociatedToAnotherMobileUnit
                    : AssignImei.UpdatedServerOnly;
                if (status == AssignImei.UpdatedServerOnly)
                {
                    unit["Imei"] = imei;
                }
                return Json(new JsonObject
                {
                    ["AssignImeiStatus"] = (int)status,
                    ["MobileUnit"] = unit == null ? null : new JsonObject { ["Id"] = unit["Id"].DeepClone(), ["AssetId"] = assetId, ["UniqueIdentifier"] = unit["Imei"].DeepClone() }
                });
            }));
            // The stand-in compiles at once: the configuration is then ready for upload, or with autoUpload sent to the
            // unit. A compiled one is not compiled again unless it is uploaded too.
            app.MapGet("/Config/RequestCompileUpload/groupId/{groupId}/assetId/{assetId}/autoUpload/{autoUpload}", (HttpRequest request, long groupId, long assetId, bool autoUpload) => SignedIn(request, user =>
            {
                var asset = Asset(assetId, groupId);
                var unit = asset?["MobileUnit"];
                if (unit == null)
                {
                    return Results.NotFound();
                }
                if (!autoUpload && Text(unit["ConfigurationStatus"]) is "ReadyForUpload" or "UploadFailed")
                {
                    return Results.BadRequest("Validation Error: the configuration is compiled already");
                }
                unit["ConfigurationStatus"] = autoUpload ? "UploadRequested" : "ReadyForUpload";
                unit["LastConfigUpdateDate"] = DateTime.UtcNow.ToString("s");
                if (autoUpload)
                {
                    Log(asset, 2, "SendConfig", Find("configurationGroups", unit["ConfigurationGroupId"])["Name"].ToString());
                }
                return Results.Ok();
            }));
            app.MapGet("/Config/GetActionsForConfigurationStatus/configurationStatus/{configurationStatus}", (HttpRequest request, string configurationStatus) => SignedIn(request, user =>
                Json(data.Root["mobileApi"]["configurationActions"][configurationStatus]?.DeepClone() ?? new JsonArray())));
            app.MapPost("/Config/UpdateMobileUnitFirmware/orgId/{orgId}/assetId/{assetId}", (HttpRequest request, long orgId, long assetId) => SignedIn(request, user =>
            {
                var asset = Asset(assetId, orgId);
                if (asset?["MobileUnit"] == null)
                {
                    return Results.NotFound();
                }
                Log(asset, 1, "SendFirmware", Text(asset["MobileUnit"]["PreferredFirmwareVersion"]));
                return Results.Ok();
            }));
        }

        // The outcomes of an IMEI assignment, as the Mobile API's AssignImeiStatus numbers them.
        enum AssignImei { UpdatedServerOnly = 8, AlreadyBoundToSameServerUnit = 10, MobileUnitNotFound = 11, AlreadyAssociatedToAnotherMobileUnit = 12 }

        static DateTime Time(object value) => DateTime.Parse(Text(value), CultureInfo.InvariantCulture);

        static JsonObject Utc(JsonNode isoDateTime)
        {
            var zoned = Zoned(Text(isoDateTime));
            zoned["UtcIsoDateTimeString"] = Text(isoDateTime);
            return zoned;
        }

        static string Text(object value) => value?.ToString();

        static IResult Json(JsonNode node) => Results.Text(node.ToJsonString(), "application/json");

        static JsonObject Zoned(string isoDateTime) => new JsonObject { ["DateTime"] = isoDateTime, ["IsoDateTimeString"] = isoDateTime };

        static IResult Alive(string route, string args, JsonNode clientTimestamp) => Json(new JsonObject
        {
            ["ServerTimestamp"] = DateTimeOffset.Now.ToString("o"), ["ClientTimestamp"] = clientTimestamp?.DeepClone(), ["Args"] = args, ["Route"] = route
        });
    }
}
