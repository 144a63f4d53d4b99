// Stand-in for the servers the app calls, which can't be reached from here: the app's own API
// (talbelia.example and the two bases its locationip.json names), the schedule guide
// (streamguide.example), GitHub's contents API, the YouTube Data API and IMDb's title pages.
// Every answer is worked out from data.json. It serves HTTPS on Https:Port for all those hosts and
// relays CONNECT tunnels from Relay:Port to it, so the app reaches it through HTTPS_PROXY.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

var builder = WebApplication.CreateBuilder(args);
var config = builder.Configuration;
int httpsPort = config.GetValue<int>("Https:Port");
builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, httpsPort, o =>
    o.UseHttps(System.Security.Cryptography.X509Certificates.X509Certificate2.CreateFromPemFile(config["Https:Cert"], config["Https:Key"]))));
var app = builder.Build();

var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")))!;
var shows = data["shows"]!.AsArray();
var ads = data["ads"]!.AsArray();
string recordsFile = config["Records"] ?? "records.txt";
string repoRoot = config["Repo"] ?? ".";

// The week's schedule, by rule: hour h of weekday d (0 = Sunday) carries show (d * 24 + h) modulo
// the number of shows; a 30-minute show fills the hour with two slots, an hour-long one with one.
List<(int Hour, int Min, JsonNode Show)> Day(int day) =>
    Enumerable.Range(0, 24).SelectMany(hour =>
    {
        var show = shows[(day * 24 + hour) % shows.Count]!;
        return (int)show["length"]! == 30
            ? new[] { (hour, 0, show), (hour, 30, show) }
            : new[] { (hour, 0, show) };
    }).ToList();

// The slot on air at day, hour and minute, and its index in Day(day).
int OnAir(List<(int Hour, int Min, JsonNode Show)> slots, int hour, int min) =>
    slots.FindLastIndex(s => s.Hour * 60 + s.Min <= hour * 60 + min);

// Paths are matched with repeated slashes folded, so "base//admin/..." answers as "base/admin/...".
// Each connection serves one request, so no client keeps a tunnel that the server has dropped.
app.Use((context, next) =>
{
    context.Response.Headers.Connection = "close";
    context.Request.Path = new PathString(Regex.Replace(context.Request.Path.Value ?? "/", "/{2,}", "/"));
    return next();
});
app.UseRouting();

app.MapGet("/codes/locationip.json", () => new[] { new
{
    current = config["Location:Current"] ?? "127.0.0.1",
    local = "https://local.talbelia.example/",
    intl = "https://intl.talbelia.example/"
} });
app.MapGet("/codes/version.txt", () => "1.0.0");

// One ad for each of the hour's 42 break slots, rotating through the data's ads from a start that
// depends on the day and hour.
app.MapGet("/admin/apiads.php", (int? theday, int? thehour) =>
{
    int start = (theday ?? (int)DateTime.Now.DayOfWeek) * 24 + (thehour ?? DateTime.Now.Hour);
    return Enumerable.Range(0, 42).Select(k => ads[(start + k) % ads.Count]!)
        .Select(ad => new { adtitle = (string)ad["title"]!, advideolink = (string)ad["video"]! });
});

app.MapGet("/admin/apicurrentshowsdt.php", (int day, int hour, int min) =>
{
    var today = Day(day);
    return today.Concat(Day((day + 1) % 7)).Skip(OnAir(today, hour, min)).Take(3).Select(s => new
    {
        imglink = (string)s.Show["image"]!,
        thehour = s.Hour.ToString(),
        startmin = s.Min.ToString("00"),
        length = (int)s.Show["length"]!
    });
});

// Without a minute, the slot that starts the hour; starttime is how far into its video the slot
// is at the minute asked for.
app.MapGet("/admin/nowplaying.php", (int day, int hour, int? minute) =>
{
    var slots = Day(day);
    var slot = slots[OnAir(slots, hour, minute ?? 0)];
    string title = (string)slot.Show["title"]!;
    return new[] { new
    {
        length = (int)slot.Show["length"]!,
        videolink = (string)slot.Show["video"]!,
        videoname = $"{title} {day}-{slot.Hour:00}{slot.Min:00}",
        showtitle = title,
        starttime = ((minute ?? slot.Min) - slot.Min) * 60
    } };
});

app.MapGet("/apislider.php", () => data["slides"]!.AsArray().Select(s => new { slider = (string)s! }));
app.MapGet("/apirndshowimg.php", () => shows.Select(s => new { link = (string)s!["image"]! }).OrderBy(_ => Random.Shared.Next()));

foreach (var counter in new[] { "/admin/adcounter.php", "/admin/contentcount.php", "/admin/apidatacollect.php" })
{
    app.MapPost(counter, (HttpRequest request) =>
    {
        string line = $"{DateTime.Now:s} {request.Path}{WebUtility.UrlDecode(request.QueryString.Value)}";
        lock (recordsFile) File.AppendAllText(recordsFile, line + Environment.NewLine);
        app.Logger.LogInformation("{Line}", line);
        return "OK";
    });
}

app.MapGet("/admin/apischedule.php", (int theday) => Day(theday).Select(s => new
{
    thehour = (s.Hour % 12 == 0 ? 12 : s.Hour % 12).ToString(),
    minute = s.Min.ToString("00"),
    ampm = s.Hour < 12 ? "am" : "pm",
    imglink = (string)s.Show["image"]!,
    showtitle = (string)s.Show["title"]!
}));

app.MapGet("/admin/apidetails.php", (string showtitle) => shows
    .Where(s => (string)s!["title"]! == showtitle)
    .Select(s => new
    {
        showimg = (string)s!["image"]!,
        showtitle = (string)s["title"]!,
        showyear = (string)s["year"]!,
        showstars = (string)s["stars"]!,
        showdesc = (string)s["desc"]!
    }));

// GitHub's contents API over the project's checkout: the file's bytes in base64, wrapped at 60.
app.MapGet("/repos/{owner}/{repo}/contents/{**path}", (string path) =>
{
    string file = Path.Combine(repoRoot, path);
    if (!File.Exists(file)) return Results.NotFound(new { message = "Not Found" });
    string content = Regex.Replace(Convert.ToBase64String(File.ReadAllBytes(file)), ".{60}", "$0\n");
    return Results.Json(new { name = Path.GetFileName(path), path, encoding = "base64", content });
});

app.MapGet("/youtube/v3/playlistItems", (string playlistId, int? maxResults, string? key) =>
{
    if (string.IsNullOrEmpty(key)) return Results.Json(new { error = new { code = 403, message = "The request is missing a valid API key." } }, statusCode: 403);
    if (data["playlists"]![playlistId] is not JsonArray videos) return Results.NotFound();
    var items = videos.OrderByDescending(v => (string)v!["published"]!).Take(maxResults ?? 5).Select(v => new
    {
        snippet = new
        {
            title = (string)v!["title"]!,
            thumbnails = new { high = new { url = (string)v["thumbnail"]! } },
            resourceId = new { videoId = (string)v["videoId"]! }
        }
    });
    return Results.Json(new { items });
});

app.MapGet("/title/{id}/", (string id) =>
{
    if (data["titles"]![id] is not JsonObject title) return Results.NotFound();
    var ld = new JsonObject { ["@context"] = "https://schema.org" };
    foreach (var field in title) ld[field.Key] = field.Value!.DeepClone();
    return Results.Content($"<html><head><title>{title["name"]}</title><script type=\"application/ld+json\">{ld.ToJsonString()}</script></head><body></body></html>", "text/html");
});

// The CONNECT relay, opened once the HTTPS port listens: every tunnel, whatever host it names, is
// piped to the HTTPS port.
await app.StartAsync();
var relay = new TcpListener(IPAddress.Loopback, config.GetValue<int>("Relay:Port"));
relay.Start();
_ = Task.Run(async () =>
{
    while (true)
    {
        var client = await relay.AcceptTcpClientAsync();
        _ = Task.Run(async () =>
        {
            using (client)
            using (var server = new TcpClient())
            {
                var stream = client.GetStream();
                var head = new StringBuilder();
                while (!head.ToString().EndsWith("\r\n\r\n"))
                {
                    int b = stream.ReadByte();
                    if (b < 0) return;
                    head.Append((char)b);
                }
                await server.ConnectAsync(IPAddress.Loopback, httpsPort);
                await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                var upstream = server.GetStream();
                await Task.WhenAny(stream.CopyToAsync(upstream), upstream.CopyToAsync(stream));
            }
        });
    }
});

await app.WaitForShutdownAsync();
