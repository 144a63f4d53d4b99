using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace TalbeLia.Show.GetPosterBanner;

public static class GetPoster
{
    /// <summary>
    /// Downloads an IMDb title page and reads its JSON-LD block. A page without one throws, and
    /// the caller drops that title.
    /// </summary>
    public static (string poster, string info, string Episode, string Status, string toptitle, string backposter) Get(string url)
    {
        string html;
        using (WebClient client = new WebClient())
        {
            html = client.DownloadString(url);
        }
        var block = Regex.Match(html, @"<script type=""application/ld\+json"">(.*?)</script>", RegexOptions.Singleline);
        if (!block.Success)
        {
            throw new FormatException("No title data in " + url);
        }
        var title = JObject.Parse(block.Groups[1].Value);
        return ((string)title["image"], (string)title["description"], (string)title["numberOfEpisodes"],
            (string)title["creativeWorkStatus"], (string)title["name"], (string)title["trailer"]?["thumbnailUrl"]);
    }
}
