// Stand-in for the game's web servers: one local HttpListener answering the addresses the game
// calls. The WWW stand-in sends https://host/path here as /host/path (see IXRERIA_SERVER).
// Answers are computed from the request and what earlier requests stored (kept in memory);
// plain files (promo feed, images, downloadable packs) come from the data/ folder.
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
    static readonly Dictionary<string, int> likes = new Dictionary<string, int>();
    static readonly List<string> levels = new List<string>();                                   // shared levels, as sent
    static readonly List<string> pushes = new List<string>(), mails = new List<string>();
    static readonly Dictionary<string, Dictionary<string, object>> giftBoxes = new Dictionary<string, Dictionary<string, object>>();
    static readonly string data = Path.Combine(AppContext.BaseDirectory, "data");

    static void Main(string[] args)
    {
        var port = args.Length > 0 ? args[0] : "5080";
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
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
    static byte[] Text(string s) => Encoding.UTF8.GetBytes(s);

    static byte[] Answer(string path, string body, ref int status)
    {
        var d = body.TrimStart().StartsWith("{") ? Json(body) : new Dictionary<string, JsonElement>();
        switch (path)
        {
            case "player.example/social/register":
            case "player.example/social/usernameRegister":
            {
                string id = Field(d, "userID"), name = Field(d, "userName");
                if (id == "") return Text("fail");
                if (name != "" && players.Any(p => p.Value == name && p.Key != id)) return Text("fail");
                players[id] = name != "" ? name : (players.TryGetValue(id, out var old) ? old : "xx");
                return Text(players[id]);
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
                if (d.TryGetValue("levels", out var sent) && sent.ValueKind == JsonValueKind.Array)
                    foreach (var l in sent.EnumerateArray()) if (!levels.Contains(l.GetRawText())) levels.Add(l.GetRawText());
                string user = Field(d, "userID");
                var mine = levels.Where(l => user == "" || l.Contains("\"" + user + "\""));
                return Text(Uri.EscapeDataString(string.Join("~", mine)));
            }
            case "player.example/social/like":
            case "player.example/social/classicLike":
            {
                string id = Field(d, "levelID") + "/" + Field(d, "language");
                likes[id] = likes.GetValueOrDefault(id) + (Field(d, "dislike") == "1" ? -1 : 1);
                return Text(likes[id].ToString());
            }
            case "player.example/social/helppush":
            case "player.example/social/push":
                pushes.Add(body);
                return Text("sent " + pushes.Count);
            case "giftbox-api.example/dev/giftbox":
            {
                string id = Field(d, "id");
                if (id == "") id = (giftBoxes.Count + 1).ToString();
                if (!giftBoxes.TryGetValue(id, out var box)) giftBoxes[id] = box = new Dictionary<string, object> { ["id"] = id, ["created"] = DateTime.UtcNow.ToString("o"), ["claimed"] = false };
                if (Field(d, "claim") == "true" || Field(d, "claim") == "1") box["claimed"] = true;
                foreach (var p in d) if (p.Key != "id" && p.Key != "claim") box[p.Key] = p.Value.ToString();
                return Text(JsonSerializer.Serialize(box));
            }
            case "time.example/Time":
                return Text(DateTime.UtcNow.ToString("o"));
            case "app.example/emailv2":
                mails.Add(body);
                return Text("sent " + mails.Count);
            case "gif.levels-server.example/":
                levels.Add(body);
                return Text(JsonSerializer.Serialize(new { Level_ID = levels.Count.ToString() }));
            case "gifs.example/randomGif/":
            {
                var gifs = levels.Where(l => l.Contains("img_1")).ToList();
                if (gifs.Count == 0) { status = 404; return Text("fail"); }
                return Text(gifs[new Random().Next(gifs.Count)]);
            }
        }
        string file = Path.GetFullPath(Path.Combine(data, path));
        if (file.StartsWith(data) && File.Exists(file)) return File.ReadAllBytes(file);
        status = 404;
        return Text("not found");
    }
}
