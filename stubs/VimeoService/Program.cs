// Stand-in for the Vimeo service (its "advanced API" v2 and its upload server), which can't be had here: a
// small HTTP server on this machine answering what the Vimeo client stand-in (stubs/VimeoApi) posts to the
// appSetting VimeoApiAddress, and what the plug-in's sign-in window and upload send:
// - each method is a form post (method=vimeo.…, oauth_token=…, its parameters); the reply is JSON with
//   "stat":"ok" and the fields the client reads, or "stat":"fail" with "err" (wrong token, unknown ticket
//   or video, unknown method);
// - sign-in: a request token, the page "authorize?oauth_token=…" (a plain stand-in of Vimeo's: it sends the
//   browser straight back to the callback with the token and a fresh oauth_verifier, by a meta refresh,
//   which the sign-in window sees navigating), then the access token, kept in "tokens.txt" beside the
//   program so a saved account still signs in after a restart;
// - upload: a ticket whose endpoint is on this server; the file PUT there is written to the folder "videos"
//   beside the program, whose files the quota's free space is counted from; "complete" names it
//   "<new video id>-<file name>" and gives the id; title, description, tags, download and privacy are
//   kept with the video for the run (and shown here).
// Start: dotnet run --project stubs/VimeoService [port]; the default port 8380 is the one in Days' App.config.
using System.Collections.Specialized;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Web;

int port = args.Length > 0 ? int.Parse(args[0]) : 8380;
const long space = 5L << 30; // the account's upload space: 5 GB
string folder = Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "videos")).FullName;
string tokensFile = Path.Combine(AppContext.BaseDirectory, "tokens.txt");
var accessTokens = new HashSet<string>(File.Exists(tokensFile) ? File.ReadAllLines(tokensFile) : []);
var requestTokens = new Dictionary<string, (string callback, string? verifier)>();
var tickets = new Dictionary<string, string?>(); // ticket id → the file PUT to its endpoint
var videos = new Dictionary<string, Dictionary<string, string>>(); // video id → its fields
long lastId = Directory.GetFiles(folder, "*-*").Select(f => long.TryParse(Path.GetFileName(f).Split('-')[0], out long n) ? n : 0).DefaultIfEmpty(100000).Max();

var listener = new HttpListener();
listener.Prefixes.Add($"http://localhost:{port}/");
listener.Start();
Console.WriteLine($"Vimeo stand-in on http://localhost:{port}/, videos in {folder}");
while (true)
{
    var context = listener.GetContext();
    var req = context.Request;
    string type = "application/json", text = "";
    try
    {
        if (req.HttpMethod == "POST")
            text = JsonSerializer.Serialize(Call(HttpUtility.ParseQueryString(new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd()), req.Url!.Authority));
        else if (req.HttpMethod == "GET" && req.Url!.AbsolutePath == "/authorize")
            (type, text) = ("text/html", Authorize(req.QueryString["oauth_token"] ?? ""));
        else if (req.HttpMethod == "PUT" && req.Url!.AbsolutePath.StartsWith("/upload/") && tickets.ContainsKey(req.Url.AbsolutePath[8..]))
        {
            string ticket = req.Url.AbsolutePath[8..], file = Path.Combine(folder, ticket + ".part");
            using (var stream = File.Create(file))
                req.InputStream.CopyTo(stream);
            tickets[ticket] = file;
            Console.WriteLine($"PUT ticket {ticket}: {new FileInfo(file).Length} bytes");
        }
        else
            context.Response.StatusCode = 404;
    }
    catch (Exception ex)
    {
        Console.WriteLine(ex.Message);
        context.Response.StatusCode = 500;
    }
    byte[] body = Encoding.UTF8.GetBytes(text);
    context.Response.ContentType = type + "; charset=utf-8";
    context.Response.OutputStream.Write(body);
    context.Response.Close();
}

object Call(NameValueCollection form, string authority)
{
    string method = form["method"] ?? "", token = form["oauth_token"] ?? "";
    Console.WriteLine(method + " " + string.Join(" ", form.AllKeys.Where(k => k is not ("method" or "format" or "oauth_consumer_key")).Select(k => k + "=" + form[k])));
    if (method == "vimeo.oauth.getRequestToken")
    {
        string request = NewToken();
        requestTokens[request] = (form["oauth_callback"] ?? "", null);
        return new { stat = "ok", oauth_token = request, oauth_token_secret = NewToken() };
    }
    if (method == "vimeo.oauth.getAccessToken")
    {
        if (!requestTokens.TryGetValue(token, out var signIn) || signIn.verifier == null || signIn.verifier != form["oauth_verifier"])
            return Fail(401, "Invalid token");
        requestTokens.Remove(token);
        string access = NewToken();
        accessTokens.Add(access);
        File.AppendAllLines(tokensFile, [access]);
        return new { stat = "ok", oauth_token = access, oauth_token_secret = NewToken() };
    }
    if (!accessTokens.Contains(token))
        return Fail(401, "Invalid token");
    switch (method)
    {
        case "vimeo.test.login":
            return new { stat = "ok", user = new { id = "1", username = "days" } };
        case "vimeo.videos.upload.getQuota":
            long used = Directory.GetFiles(folder).Sum(f => new FileInfo(f).Length);
            return new { stat = "ok", user = new { id = "1", upload_space = new { free = Math.Max(0, space - used), max = space, used }, hd_quota = "1", sd_quota = "1" } };
        case "vimeo.videos.upload.getTicket":
            string ticket = NewToken();
            tickets[ticket] = null;
            return new { stat = "ok", ticket = new { id = ticket, endpoint = $"http://{authority}/upload/{ticket}" } };
        case "vimeo.videos.upload.complete":
            if (!tickets.TryGetValue(form["ticket_id"] ?? "", out string? file) || file == null)
                return Fail(702, "Invalid ticket");
            string id = (++lastId).ToString();
            File.Move(file, Path.Combine(folder, id + "-" + Path.GetFileName(form["filename"] ?? "video")));
            tickets.Remove(form["ticket_id"]!);
            videos[id] = new Dictionary<string, string>();
            return new { stat = "ok", ticket = new { id = form["ticket_id"], video_id = id } };
        case "vimeo.videos.setTitle":
        case "vimeo.videos.setDescription":
        case "vimeo.videos.addTags":
        case "vimeo.videos.setDownloadPrivacy":
        case "vimeo.videos.setPrivacy":
            if (!videos.TryGetValue(form["video_id"] ?? "", out var video))
                return Fail(1, "Video not found");
            foreach (string key in form.AllKeys.OfType<string>().Where(k => k is not ("method" or "format" or "video_id") && !k.StartsWith("oauth_") && !(k == "tags" && form[k] == "")))
                video[key] = key == "tags" && video.ContainsKey(key) ? video[key] + "," + form[key] : form[key] ?? "";
            Console.WriteLine($"  video {form["video_id"]}: " + string.Join(", ", video.Select(p => p.Key + "=" + p.Value)));
            return new { stat = "ok" };
    }
    return Fail(3, "Method not found");
}

string Authorize(string token)
{
    if (!requestTokens.TryGetValue(token, out var signIn))
        return "<html><body>Unknown request token.</body></html>";
    string verifier = NewToken();
    requestTokens[token] = (signIn.callback, verifier);
    string back = HttpUtility.HtmlAttributeEncode(signIn.callback + (signIn.callback.Contains('?') ? "&" : "?") + "oauth_token=" + token + "&oauth_verifier=" + verifier);
    return $"<html><head><meta http-equiv=\"refresh\" content=\"0;url={back}\"></head><body>Signed in. <a href=\"{back}\">Back to Days</a></body></html>";
}

static object Fail(int code, string msg) => new { stat = "fail", err = new { code = code.ToString(), msg } };

static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
