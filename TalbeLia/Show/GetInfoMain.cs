namespace TalbeLia.Show.GetInfo;

public static class GetInfoMain
{
    /// <summary>
    /// The text DetailsPage shows: the description, then one line for each of the episode count,
    /// the status and the IMDb id; a value the title page lacks leaves its line out.
    /// </summary>
    public static string Get(string info, string id, string episode, string status)
    {
        var lines = new List<string> { info ?? "" };
        if (!string.IsNullOrEmpty(episode)) lines.Add("Episodes: " + episode);
        if (!string.IsNullOrEmpty(status)) lines.Add("Status: " + status);
        lines.Add("IMDb: " + id);
        return string.Join("\n", lines);
    }
}
