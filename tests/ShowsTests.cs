/*
 * Most tests set preferences before Start, then read the main page's rows, name, avatar and
 * colours, or go through the details page, sign out, settings and the genre buttons. Shared
 * preferences outlive a test, so a test that changes one sets it back. The last test calls
 * GetPoster and GetInfoMain directly on title pages, without the app's screen.
 */
using Microsoft.Maui.Storage;
using TalbeLia.Show.GetInfo;
using TalbeLia.Show.GetPosterBanner;
using static Tests.App;

namespace Tests;

// The stand-in IMDb knows three titles of each row; the fetched showdata.json adds one to each and
// holds a fourth show that the app doesn't list.
public class ShowsTests
{
    /// <summary>
    /// Rows are compared after sorting, because the order they fill in is not fixed.
    /// </summary>
    static readonly string[] Recently = ["First Lady", "Harbor Lights", "Jeepney Days", "Rice Terraces"];

    [Fact]
    public void RowsLoadWithTheUsersNameAndColours()
    {
        Prefer("firstname", "Ana");
        Prefer("lastname", "Reyes");
        Prefer("bgcolor", "#1E90FF");
        Prefer("textcolor", "#FFFFFF");
        Start();
        var show = Show();
        Assert.Equal(Recently, Items(show, "RecentlyAiredShowsItem").Order());
        Assert.Equal(["Glory Days", "Monsoon Letter", "Second Bloom", "Signal Lost"], Items(show, "NewReleaseShowsItem").Order());
        Assert.Equal(["Checkmate", "Iron Lagoon", "Night Patrol", "Typhoon Run"], Items(show, "ActionMoviesItem").Order());
        Assert.Equal("Ana Reyes", Line(show, "name"));
        // The avatar address joins the first and last names without a space.
        Assert.Equal("https://dummyjson.com/icon/AnaReyes/128", Line(show, "image1"));
        // The background is the bgcolor preference and the border is the textcolor preference, as
        // named colours.
        Assert.Equal("[Sign out] DodgerBlue border White", Line(show, "signout_button"));
        Assert.Equal(AppTheme.Dark, Application.Current.UserAppTheme);
    }

    [Fact]
    public void AFailureEndsInTheConnectionWarning()
    {
        // A colour that cannot be parsed makes the load fail, and that ends in the warning; the
        // rows are still shown after the answer.
        Prefer("bgcolor", "zzz");
        Assert.Contains("DIALOG WARNING: Please check your internet connection.", Start());
        Do("yes");
        Assert.NotNull(Line(Show(), "RecentlyAiredShowsItem"));
    }

    // Selecting the show or tapping its poster; back on the main page, the rows are filled anew
    // and the loading indicator is hidden.
    [Theory]
    [InlineData("select")]
    [InlineData("tap")]
    public void AShowInARowOpensItsDetailsPage(string command)
    {
        Start();
        // The index is looked up by title, because the row's order varies between loads.
        Do($"{command} RecentlyAiredShowsItem {Array.IndexOf(Items(Show(), "RecentlyAiredShowsItem"), "Rice Terraces")}");
        Assert.Equal("MainPage > DetailsPage", Until("pages", pages => pages.EndsWith("DetailsPage"), 3));
        var show = Show();
        Assert.Equal("Rice Terraces", Line(show, "showtitle"));
        Assert.Contains("IMDb: tt12741590", show);
        Assert.Equal("https://images-na.ssl-images-amazon.com/images/I/41R-dKj7uUL.jpg", Line(show, "banner")); // no banner: the row's poster
        Do("back");
        var loading = Home.FindByName<ActivityIndicator>("loading");
        // The pages line is only polled for timing, until the indicator hides.
        Until("pages", _ => !loading.IsVisible);
        Assert.False(loading.IsVisible);
        Assert.Equal(Recently, Items(Show(), "RecentlyAiredShowsItem").Order());
    }

    [Theory]
    [InlineData("on", "DIALOG Sign Out: Are you sure you want to sign out?", "")]
    [InlineData("off", "DIALOG No Internet Connection: Do you logoff while your offline?", "Ana")]
    public void SigningOutClearsEverySettingOnlineAndOnlyTheFlagsOffline(string network, string dialog, string firstname)
    {
        Prefer("firstname", "Ana");
        Prefer("logged", true);
        Start();
        Do("network " + network);
        Assert.Contains(dialog, Do("tap signout_button"));
        Do("yes");
        // The half second lets the sign-out finish. The network is then turned back on because the
        // platform is shared by every later test.
        Wait(0.5);
        Do("network on");
        // With "missing" as the default, an empty result means the key was set to an empty string,
        // not removed.
        Assert.Equal(firstname, Preferences.Default.Get("firstname", "missing"));
        Assert.False(Preferences.Default.Get("logged", true));
        Assert.Equal("MainPage", Line(Show(), "pages"));
    }

    [Fact]
    public void SettingsAreSavedAndShownBackOnTheMainPage()
    {
        Prefer("bgcolor", "#1E90FF");
        Prefer("textcolor", "#FFFFFF");
        Start();
        Do("tap settings");
        Do("type firstname Lea");
        Do("type lastname Cruz");
        Do("tap save");
        Do("back");
        // After going back, the main page reloads the name, which can take a few seconds.
        Assert.Equal("Lea Cruz", Until("name", name => name == "Lea Cruz", 5));
    }

    [Fact]
    public void EachGenreButtonShowsOnlyItsSection()
    {
        Start();
        foreach (var (button, section) in new[] { ("romancebtn", "Romance"), ("actionbtn", "Action"), ("lgbtqbtn", "lgbtq"), ("horrorbtn", "Horror") })
        {
            Do("tap " + button);
            var show = Show();
            // Exactly one of the four sections must have a line on the screen after each tap.
            Assert.Equal([section], new[] { "Action", "Romance", "lgbtq", "Horror" }.Where(name => Line(show, name) != null));
        }
    }

    [Fact]
    public void ATitlePageGivesItsDataAndALackingFieldLeavesItsLineOut()
    {
        // The tuple gives the poster, description, episodes, status, title and banner.
        var series = GetPoster.Get("https://www.imdb.com/title/tt20608100/");
        Assert.Equal(("https://talbelia.example/posters/harbor.jpg", "A ferry captain keeps a port town together.", "24", "Ended", "Harbor Lights", "https://talbelia.example/banners/harbor.jpg"), series);
        Assert.Equal("A ferry captain keeps a port town together.\nEpisodes: 24\nStatus: Ended\nIMDb: tt20608100", GetInfoMain.Get(series.info, "tt20608100", series.Episode, series.Status));
        var movie = GetPoster.Get("https://www.imdb.com/title/tt26214576/");
        // A movie page has no episode count and no banner, so those lines are left out below.
        Assert.Equal((null, null), (movie.Episode, movie.backposter));
        Assert.Equal("A letter arrives thirty years late.\nIMDb: tt26214576", GetInfoMain.Get(movie.info, "tt26214576", movie.Episode, movie.Status));
        // A page that cannot be fetched throws rather than returning empty fields.
        Assert.ThrowsAny<System.Net.WebException>(() => GetPoster.Get("https://www.imdb.com/title/tt7371688/"));
    }
}
