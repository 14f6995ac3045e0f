// Stand-in for the game's web servers: one local HttpListener answering the addresses the game
// calls. The WWW stand-in sends https://host/path here as /host/path (see IXRERIA_SERVER).
// Answers are computed from the request and what earlier requests stored (kept in memory);
// plain files come from the data/ folder: the promo feed and its images, the downloadable packs,
// the GIF levels (giflevels/) and their clips, and the gift boxes (giftboxes/).
// Start: dotnet run --project stubs/server [port]   (default 5080)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;

static class Server
{
    static readonly Dictionary<string, string> players = new Dictionary<string, string>();      // userID -> userName
    static readonly Dictionary<string, string> facebook = new Dictionary<string, string>();     // facebookID -> userID
    static readonly Dictionary<string, string> shared = new Dictionary<string, string>();       // userID -> its '~'-joined created levels
    static readonly Dictionary<string, int> likes = new Dictionary<string, int>();
    static readonly Dictionary<string, Dictionary<string, object>> gifLevels = new Dictionary<string, Dictionary<string, object>>(); // Level_ID -> level
    static readonly List<string> pushes = new List<string>(), mails = new List<string>();
    static readonly string data = Path.Combine(AppContext.BaseDirectory, "data");

    static void Main(string[] args)
    {
        var port = args.Length > 0 ? args[0] : "5080";
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        foreach (var f in Directory.Exists(Path.Combine(data, "giflevels")) ? Directory.GetFiles(Path.Combine(data, "giflevels"), "*.json") : new string[0])
        {
            var level = JsonSerializer.Deserialize<Dictionary<string, object>>(File.ReadAllText(f));
            gifLevels[level["Level_ID"].ToString()] = level;
        }
        listener.Start();
        Console.WriteLine("game-server stand-in on http://127.0.0.1:" + port);
        while (true)
        {
            var ctx = listener.GetContext();
            string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
            string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
            int status = 200; byte[] reply;
            try { reply = Answer(path, body, ref status); }
            catch (Exception e) { status = 400; reply = Encoding.UTF8.GetBytes("fail " + e.Message); }
            Console.WriteLine(ctx.Request.HttpMethod + " /" + path + " -> " + status);
            ctx.Response.StatusCode = status;
            ctx.Response.OutputStream.Write(reply);
            ctx.Response.Close();
        }
    }

    static Dictionary<string, JsonElement> Json(string body) =>
        string.IsNullOrWhiteSpace(body) ? new Dictionary<string, JsonElement>() : JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(body);
    static string Field(Dictionary<string, JsonElement> d, string k) => d.TryGetValue(k, out var v) ? (v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString()) : "";
    static int Count(Dictionary<string, object> level, string key) => level.TryGetValue(key, out var v) ? int.Parse(v.ToString()) : 0;
    static byte[] Text(string s) => Encoding.UTF8.GetBytes(s);

    static byte[] Answer(string path, string body, ref int status)
    {
        var d = body.TrimStart().StartsWith("{") ? Json(body) : new Dictionary<string, JsonElement>();
        switch (path)
        {
            case "player.example/social/register":
            {
                string id = Field(d, "userID");
                if (id == "") return Text("fail");
                players[id] = players.GetValueOrDefault(id, "xx");
                return Text("registered " + id + " (" + Field(d, "language") + ")");
            }
            case "player.example/social/usernameRegister":
            {
                string id = Field(d, "userID"), name = Field(d, "userName");
                if (id == "" || name == "" || players.Any(p => p.Value == name && p.Key != id)) return Text("fail");
                return Text(players[id] = name);
            }
            case "player.example/social/facebookCheck":
            {
                if (!facebook.TryGetValue(Field(d, "facebookID"), out var id)) return Text("fail");
                return Text(JsonSerializer.Serialize(new { userID = id, userName = players.GetValueOrDefault(id, "xx") }));
            }
            case "player.example/social/idFacebookRegister":
                facebook[Field(d, "facebookID")] = Field(d, "userID");
                return Text("ok");
            case "player.example/social/allLevels":
            {
                string user = Field(d, "userID");
                if (Field(d, "action") == "put")
                {
                    shared[user] = Uri.UnescapeDataString(Field(d, "data"));
                    return Text("saved " + shared[user].Split('~').Length + " levels for " + user);
                }
                return shared.TryGetValue(user, out var levels) ? Text(Uri.EscapeDataString(levels)) : Text("fail");
            }
            case "player.example/social/like":
            case "player.example/social/classicLike":
            {
                string level = Field(d, "level"), id = path.EndsWith("classicLike") ? level + "/" + Field(d, "language") : level;
                likes[id] = likes.GetValueOrDefault(id) + (Field(d, "dislike") == "1" ? -1 : 1);
                if (gifLevels.TryGetValue(level, out var gif)) gif["Like"] = likes[id];
                return Text(likes[id] + " likes for " + id);
            }
            case "player.example/social/helppush":
            case "player.example/social/push":
            {
                pushes.Add(body);
                if (gifLevels.TryGetValue(Field(d, "levelID"), out var gif)) gif["Wins"] = Count(gif, "Wins") + 1;
                return Text("push " + pushes.Count + " sent to " + Field(d, "userID") + (Field(d, "name") != "" ? " from " + Field(d, "name") : ""));
            }
            case "giftbox-api.example/dev/giftbox":
            {
                string id = Field(d, "GiftBoxID"), box = Path.Combine(data, "giftboxes", Path.GetFileName(id) + ".json");
                if (id == "" || !File.Exists(box)) { status = 404; return Text("fail"); }
                return File.ReadAllBytes(box);
            }
            case "time.example/Time":
                return Text(DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
            case "app.example/emailv2":
                mails.Add(body);
                return Text("mail " + mails.Count + " sent from " + Uri.UnescapeDataString(Field(d, "sender")));
            case "gif.levels-server.example/":
            {
                // A known level with its counts; an unknown one is not found.
                if (!gifLevels.TryGetValue(Field(d, "id"), out var gif)) { status = 404; return Text("not found"); }
                return Text(JsonSerializer.Serialize(gif));
            }
            case "gifs.example/randomGif/":
            {
                var gifs = gifLevels.Values.Where(g => g["Language"].ToString() == Field(d, "Language")).ToList();
                if (gifs.Count == 0) { status = 404; return Text("fail"); }
                var gif = gifs[new Random().Next(gifs.Count)];
                gif["Plays"] = Count(gif, "Plays") + 1;
                return Text(JsonSerializer.Serialize(gif));
            }
        }
        string file = Path.GetFullPath(Path.Combine(data, path));
        if (file.StartsWith(data) && File.Exists(file)) return File.ReadAllBytes(file);
        status = 404;
        return Text("not found");
    }
}
