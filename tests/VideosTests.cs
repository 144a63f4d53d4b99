/*
 * The tests read the app's video lists from its screen, and the second sets a new key list through
 * reflection and reloads the data on the app's loop.
 */
using System.Reflection;
using TalbeLia;
using static Tests.App;

namespace Tests;

public class VideosTests
{
    [Fact]
    public void SampleVideosStandInWhileEveryKeyIsAPlaceholder()
    {
        Start();
        var show = Show();
        string[] samples = ["Sample Video 1", "Sample Video 2", "Sample Video 3", "Sample Video 4"];
        Assert.Equal(samples, Items(show, "RecentVideosList"));
        Assert.Equal(samples, Items(show, "RecentVideosCarousel"));
    }

    // TV5's playlist is missing from the stand-in, so its request fails with every key and the
    // other channels' videos still show.
    [Fact]
    public void PlaceholdersAreSkippedAndAFailingKeyGivesWayToTheNext()
    {
        Start();
        // Two keys of the kind that are skipped come before one that is used.
        SetField("YT_API_KEYS", new List<string> { "YOUR_YOUTUBE_API_KEY_1", "#", "test-key" });
        object atOnce = null;
        App.Platform.Loop.Invoke(() =>
        {
            // LoadData runs on the loop and the list is read right after it; finding the samples
            // still there shows the requests return later.
            typeof(MainPage).GetMethod("LoadData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Home, null);
            atOnce = Home.FindByName<ItemsView>("RecentVideosList").ItemsSource;
        });
        Assert.Equal("Sample Video 1", ((List<TalbeLia.Models.Video>)atOnce)[0].Title); // the requests don't hold the main thread
        string[] newest = ["Noontime games, Saturday", "Evening news digest", "Drama finale recap", "Game 3 highlights"];
        Assert.Equal(string.Join(" | ", newest), Until("RecentVideosList", videos => !videos.StartsWith("Sample"), 20));
        // Each featured video prints a line of its own, in the same order as the list.
        Assert.Equal(newest, Show().Split('\n').Where(line => line.StartsWith("FeaturedSection: ")).Select(line => line["FeaturedSection: ".Length..]));
    }
}
