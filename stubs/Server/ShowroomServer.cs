// Replacement of the app's server, which is not here: the one handler Ajax/AjaxCommon.ashx (by its
// form field "action"), the files under BelratroDevice3D/ and the map service's IP location
// (/location/ip). ASP.NET Core on 127.0.0.1; it is also the engine's proxy, so it answers by path
// whatever host a request names. Lists come from data.json; members, favourites and requirements
// are kept in a JSON state file that the host names, loaded at the start and written after each
// change (in memory only when none is named).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Logging;

public sealed class ShowroomServer : IDisposable
{
    static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    readonly WebApplication app;
    readonly string filesDir;
    readonly JsonNode data;
    readonly string stateFile;
    readonly List<JsonObject> members = new List<JsonObject>();
    readonly List<(int member, string type, int item)> favourites = new List<(int, string, int)>();
    readonly List<(int member, string product, string functional)> requirements = new List<(int, string, string)>();

    public int Port { get; private set; }

    /// <summary>Starts on 127.0.0.1:port (0: a free port) with data.json and files/ from dataDir, and its state in stateFile.</summary>
    public static ShowroomServer Start(int port, string dataDir = null, string stateFile = null)
    {
        return new ShowroomServer(port, dataDir ?? AppContext.BaseDirectory, stateFile);
    }

    ShowroomServer(int port, string dataDir, string stateFile)
    {
        data = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "data.json")));
        this.stateFile = stateFile;
        if (stateFile != null && File.Exists(stateFile)) Load();
        filesDir = Path.GetFullPath(Path.Combine(dataDir, "files"));
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:" + port);
        app = builder.Build();
        app.MapPost("/BelratroDevice3D/Ajax/AjaxCommon.ashx", async (HttpContext ctx) =>
        {
            IFormCollection form = await ctx.Request.ReadFormAsync();
            lock (members)
            {
                return Results.Text(Handle(k => form[k].ToString()), "text/plain; charset=utf-8");
            }
        });
        app.MapGet("/location/ip", (HttpContext ctx) => Results.Text(Locate(ctx.Connection.RemoteIpAddress), "application/json; charset=utf-8"));
        app.MapGet("/BelratroDevice3D/{**path}", (string path) =>
        {
            string file = Path.GetFullPath(Path.Combine(filesDir, path ?? ""));
            if (!file.StartsWith(filesDir + Path.DirectorySeparatorChar) || !File.Exists(file)) return Results.NotFound();
            if (!new FileExtensionContentTypeProvider().TryGetContentType(file, out string type)) type = "application/octet-stream";
            return Results.File(file, type);
        });
        app.StartAsync().GetAwaiter().GetResult();
        Port = new Uri(app.Urls.First()).Port;
    }

    public void Dispose()
    {
        app.StopAsync().GetAwaiter().GetResult();
        ((IDisposable)app).Dispose();
    }

    string Handle(Func<string, string> field)
    {
        switch (field("action"))
        {
            case "version_info":
                return Json(new[] { data["version"] });
            case "member_info":
                return MemberInfo(field("user_name"), field("nick_name"), field("head_icon"));
            case "edit_member":
                JsonObject m = FindMember(field("id"));
                if (m == null) return "0";
                foreach (string key in new[] { "type", "name", "hospital", "company_name", "department", "title", "post", "phone" })
                    m[key] = field(key);
                Save();
                return Json(new[] { m });
            case "requirement":
                m = FindMember(field("member_id"));
                if (m == null || field("pro_requirements") == "" && field("functional_requirements") == "") return "0";
                requirements.Add(((int)m["id"], field("pro_requirements"), field("functional_requirements")));
                Save();
                return "1";
            case "add_collect":
                return AddCollect(FindMember(field("member_id")), field("type"), field("type") == "1" ? field("room_id") : field("pro_id"));
            case "member_collect":
                m = FindMember(field("member_id"));
                string type = field("type");
                JsonArray list = List(type == "1" ? "rooms" : "products");
                return Json(m == null ? new JsonNode[0] : favourites.Where(f => f.member == (int)m["id"] && f.type == type)
                    .Select(f => list.First(i => (int)i["id"] == f.item)).Select(Item));
            case "room_list":
                return Json(List("rooms").Select(Item));
            case "pro_type_list":
                return Json(List("product_types").Select(Item));
            case "pro_list":
                string proType = field("pro_type");
                return Json(List("products").Where(p => proType == "" || p["pro_type"].ToString() == proType).Select(Item));
            case "room_info":
                return Json(List("rooms").Where(r => r["id"].ToString() == field("id")).Select(r => new JsonObject
                {
                    ["id"] = (int)r["id"], ["title"] = (string)r["title"], ["panorama_url"] = (string)r["panorama_url"],
                    ["collect"] = IsFavourite(field("member_id"), "1", (int)r["id"]) ? 1 : 0,
                }));
            case "pro_info":
                return Json(List("products").Where(p => p["id"].ToString() == field("id")).Select(p => new JsonObject
                {
                    ["id"] = (int)p["id"], ["pro_title"] = (string)p["title"], ["pro_name"] = (string)p["pro_name"],
                    ["pro_animation"] = (string)p["pro_animation"], ["collect"] = IsFavourite(field("member_id"), "2", (int)p["id"]) ? 1 : 0,
                    ["pro_explain"] = (string)p["pro_explain"], ["pro_features"] = (string)p["pro_features"],
                }));
            case "link_phone":
                return (string)data["hotlines"][field("city_name")] ?? "";
            default:
                return "0";
        }
    }

    /// <summary>The member with that user name, created on first sight; "0" for no user name.</summary>
    string MemberInfo(string userName, string nickName, string headIcon)
    {
        if (userName == "") return "0";
        JsonObject m = members.FirstOrDefault(x => (string)x["user_name"] == userName);
        if (m == null)
        {
            m = new JsonObject
            {
                ["id"] = members.Count + 1, ["user_name"] = userName, ["name"] = nickName, ["head_icon"] = headIcon, ["type"] = "1",
                ["hospital"] = "", ["department"] = "", ["title"] = "", ["company_name"] = "", ["post"] = "", ["phone"] = "",
            };
            members.Add(m);
            Save();
        }
        return Json(new[] { m });
    }

    /// <summary>Toggles a favourite: "1" when it now is one, "0" when not (or unknown member or item).</summary>
    string AddCollect(JsonObject m, string type, string itemId)
    {
        JsonNode item = type == "1" || type == "2" ? List(type == "1" ? "rooms" : "products").FirstOrDefault(i => i["id"].ToString() == itemId) : null;
        if (m == null || item == null) return "0";
        var key = ((int)m["id"], type, (int)item["id"]);
        bool removed = favourites.Remove(key);
        if (!removed) favourites.Add(key);
        Save();
        return removed ? "0" : "1";
    }

    void Load()
    {
        JsonNode state = JsonNode.Parse(File.ReadAllText(stateFile));
        members.AddRange(state["members"].AsArray().Select(m => m.DeepClone().AsObject()));
        favourites.AddRange(state["favourites"].AsArray().Select(f => ((int)f["member"], (string)f["type"], (int)f["item"])));
        requirements.AddRange(state["requirements"].AsArray().Select(r => ((int)r["member"], (string)r["product"], (string)r["functional"])));
    }

    void Save()
    {
        if (stateFile == null) return;
        var state = new JsonObject
        {
            ["members"] = new JsonArray(members.Select(m => m.DeepClone()).ToArray()),
            ["favourites"] = new JsonArray(favourites.Select(f => (JsonNode)new JsonObject { ["member"] = f.member, ["type"] = f.type, ["item"] = f.item }).ToArray()),
            ["requirements"] = new JsonArray(requirements.Select(r => (JsonNode)new JsonObject { ["member"] = r.member, ["product"] = r.product, ["functional"] = r.functional }).ToArray()),
        };
        File.WriteAllText(stateFile, state.ToJsonString(jsonOptions));
    }

    bool IsFavourite(string memberId, string type, int item)
    {
        JsonObject m = FindMember(memberId);
        return m != null && favourites.Contains(((int)m["id"], type, item));
    }

    JsonObject FindMember(string id) { return members.FirstOrDefault(m => m["id"].ToString() == id); }

    JsonArray List(string name) { return data[name].AsArray(); }

    static JsonNode Item(JsonNode i)
    {
        return new JsonObject { ["id"] = (int)i["id"], ["title"] = (string)i["title"], ["content"] = (string)i["content"], ["icon"] = (string)i["icon"] };
    }

    static string Json(IEnumerable<JsonNode> nodes)
    {
        return JsonSerializer.Serialize(new JsonArray(nodes.Select(n => n?.DeepClone()).ToArray()), jsonOptions);
    }

    /// <summary>The city of an IPv4 address from the IP-range table, as the map service answers it.</summary>
    string Locate(IPAddress ip)
    {
        Func<string, uint> number = s => BitConverter.ToUInt32(IPAddress.Parse(s).MapToIPv4().GetAddressBytes().Reverse().ToArray(), 0);
        uint n = number(ip.MapToIPv4().ToString());
        JsonNode row = List("ip_table").FirstOrDefault(r => number((string)r["from"]) <= n && n <= number((string)r["to"]));
        if (row == null) return "{\"status\":1002,\"message\":\"no location for this address\"}";
        var detail = new JsonObject();
        foreach (string key in new[] { "city", "city_code", "district", "province", "street", "street_number" }) detail[key] = row[key].DeepClone();
        var result = new JsonObject
        {
            ["address"] = "CN|" + row["province"] + "|" + row["city"],
            ["content"] = new JsonObject
            {
                ["address"] = (string)row["city"], ["address_detail"] = detail,
                ["point"] = new JsonObject { ["x"] = (string)row["x"], ["y"] = (string)row["y"] },
            },
            ["status"] = 0,
        };
        return result.ToJsonString(jsonOptions);
    }
}
