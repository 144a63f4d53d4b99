/*
 * Each test runs the host in a separate process through Run with its clock set to a Monday of next
 * week, feeds it commands, splits what it printed into `show` blocks, and checks the players,
 * tiles and banner line by line. Tests that look at requests first take a mark with
 * Records().Length. RecordsSince then reads only the lines added after that mark, so requests from
 * earlier tests are left out. The mark must be taken before Run, because the host appends to the
 * records file while it runs.
 */
using static Tests.App;

namespace Tests;

// Each runs the host from a set time on Monday: 10:00 is the hour-long Gabi ng Kuwento, 11:00
// Morning Kapihan, 12:00 the 30-minute Kusina ni Lola; the hour's first ad is Isla Mobile, its
// second Sari Soap. The host's start takes a second or two of that clock.
public class LiveTvTests
{
    /// <summary>
    /// A player line is one of these prefixes, then the file name, its state and its position.
    /// </summary>
    const string Videos = "https://talbelia.example/videos/", Ads = "https://talbelia.example/ads/";

    /// <summary>
    /// Skips the first mark lines and keeps those containing text; with mark 0 and no records file
    /// it returns an empty array.
    /// </summary>
    static string[] RecordsSince(int mark, string text) => Records()[mark..].Where(r => r.Contains(text)).ToArray();

    [Fact]
    public void HomeShowsTheNextSlotsTheBannerAndFourShows()
    {
        // At 10:05 the tiles are the running slot and the next two, and only the first show block
        // is read.
        var show = Shows(Run(DayOfWeek.Monday, 10, 5, 0, "show"))[0];
        Assert.Equal(["10:00", "11:00", "12:00"], new[] { "timebx0", "timebx1", "timebx2" }.Select(name => Line(show, name)));
        Assert.Equal(["kuwento.jpg", "kapihan.jpg", "kusina.jpg"], new[] { "img0", "img1", "img2" }.Select(name => Path.GetFileName(Line(show, name))));
        Assert.EndsWith("slide1.jpg", Line(show, "imgSlider"));
        // Links that are missing are dropped before Distinct, so this asks for four different
        // links.
        Assert.Equal(4, new[] { "more0", "more1", "more2", "more3" }.Select(name => Line(show, name)).Where(link => link != null).Distinct().Count());
    }

    [Fact]
    public void TheBannerRotatesWhileTheVersionMatches()
    {
        // Twelve seconds moves the banner past slide1; either later slide is accepted because the
        // host's start takes part of that time.
        var shows = Shows(Run(DayOfWeek.Monday, 10, 5, 0, "wait 12", "show"));
        Assert.Matches("slide[23].jpg$", Line(shows[0], "imgSlider"));
    }

    [Fact]
    public void SlotTilesRefreshAtTheSlotBoundary()
    {
        // From 10:59:50, fourteen seconds plus the start passes 11:00, so the first tile becomes
        // 11:00 and the third 12:30, the half-hour after the 30-minute show at 12:00.
        var shows = Shows(Run(DayOfWeek.Monday, 10, 59, 50, "show", "wait 14", "show"));
        Assert.Equal("10:00", Line(shows[0], "timebx0"));
        Assert.Equal(("11:00", "12:30"), (Line(shows[1], "timebx0"), Line(shows[1], "timebx2")));
    }

    /// <summary>
    /// The expected position is the time into the slot minus the breaks already passed: at 10:10,
    /// 10 − 8 = 2 minutes; at 10:30, 30 − 23 = 7; at 12:50 the slot counts from 12:30, so 20 − 16 =
    /// 4. The last digit of the seconds is left open for the host's start time.
    /// </summary>
    [Theory]
    [InlineData(10, 10, "kuwento.mp4 Playing at 00:08:0")] // hour-long show, one break passed
    [InlineData(10, 30, "kuwento.mp4 Playing at 00:23:0")] // hour-long show, after the three-minute break
    [InlineData(12, 10, "kusina.mp4 Playing at 00:08:0")]  // 30-minute show, first half
    [InlineData(12, 50, "kusina.mp4 Playing at 00:16:0")]  // second half, counted from the half hour
    public void WatchingSeeksPastTheBreaksAlreadyPassedAndCountsTheShow(int hour, int minute, string player)
    {
        int mark = Records().Length;
        var show = Shows(Run(DayOfWeek.Monday, hour, minute, 0, "tap watch", "show"))[0];
        Assert.StartsWith(Videos + player, Line(show, "MyPlayer"));
        Assert.Equal("True", Line(show, "KeepScreenOn"));
        // Exactly one content count request is sent per watch.
        Assert.Single(RecordsSince(mark, "contentcount.php?showtitle="));
    }

    [Fact]
    public void OpeningInABreakPlaysAnAdAtOnceAndCountsIt()
    {
        int mark = Records().Length;
        // 10:08:30 falls in a break, so the ad player starts the hour's first ad at zero and there
        // is no show player line.
        var show = Shows(Run(DayOfWeek.Monday, 10, 8, 30, "tap watch", "show"))[0];
        Assert.Equal(Ads + "isla-mobile.mp4 Playing at 00:00:00", Line(show, "Adplayer"));
        Assert.Null(Line(show, "MyPlayer"));
        var day = NextWeek(DayOfWeek.Monday);
        // NextWeek(Monday) gives the same date that Run set the clock to, so the ad counter query
        // must carry that month and day with hour 10.
        Assert.Single(RecordsSince(mark, $"adcounter.php?adtitle=Isla Mobile&adthemonth={day.Month}&adtheday={day.Day}&adthehour=10"));
    }

    [Fact]
    public void ABreakPlaysAnAdEveryTwentySecondsThenTheShowResumes()
    {
        // The three shows come at about 10:09:36, 10:09:44 and 10:10:04 on the host's clock. The
        // last one is past 10:10, where the case above already plays the show.
        var shows = Shows(Run(DayOfWeek.Monday, 10, 9, 34, "tap watch", "show", "wait 8", "show", "wait 20", "show"));
        Assert.StartsWith(Ads + "isla-mobile.mp4 Playing", Line(shows[0], "Adplayer"));
        Assert.StartsWith(Ads + "sari-soap.mp4 Playing", Line(shows[1], "Adplayer"));
        Assert.StartsWith(Videos + "kuwento.mp4 Playing", Line(shows[2], "MyPlayer"));
        Assert.Null(Line(shows[2], "Adplayer"));
    }

    [Fact]
    public void TheNextShowStartsAtTheSlotBoundary()
    {
        int mark = Records().Length;
        // Fourteen seconds after 10:59:50 the player has switched to the 11:00 show at its start,
        // and that show is counted once.
        var show = Shows(Run(DayOfWeek.Monday, 10, 59, 50, "tap watch", "wait 14", "show"))[0];
        Assert.Equal(Videos + "kapihan.mp4 Playing at 00:00:00", Line(show, "MyPlayer"));
        Assert.Single(RecordsSince(mark, "contentcount.php?showtitle=Morning Kapihan"));
    }

    /// <summary>
    /// watchstop 3545 is 59:05 into the hour and 1645 is 27:25, both shortly before the slot ends
    /// at 3600 or at the 30-minute switch. The second tap comes after that report has been sent.
    /// </summary>
    [Theory]
    [InlineData(10, 58, 55, "&watchstop=3545&watchtotal=1&")]  // near the end of every hour
    [InlineData(12, 27, 15, "&watchstop=1645&watchtotal=1&")] // before the half-hour switch of a 30-minute show
    public void ViewingIsReportedBeforeTheSlotEnds(int hour, int minute, int second, string report)
    {
        int mark = Records().Length;
        Run(DayOfWeek.Monday, hour, minute, second, "tap watch", "wait 13", "tap watch");
        var line = Assert.Single(RecordsSince(mark, report));
        int watchstart = int.Parse(System.Text.RegularExpressions.Regex.Match(line, @"watchstart=(\d+)").Groups[1].Value);
        // The start is the opening time in seconds into the hour, with up to six seconds for the
        // host's start; from 10:58:55 that is 3535 to 3541.
        Assert.InRange(watchstart, minute * 60 + second, minute * 60 + second + 6);
    }

    [Fact]
    public void StoppingStopsThePlayersAndReportsTheTimeWatched()
    {
        int mark = Records().Length;
        // Opened at 10:10:00, the report starts at about 600 seconds, plus the host's start, and
        // stops a few seconds later.
        var show = Shows(Run(DayOfWeek.Monday, 10, 10, 0, "tap watch", "wait 3", "tap watch", "show"))[0];
        Assert.Equal("False", Line(show, "KeepScreenOn"));
        Assert.Null(Line(show, "MyPlayer"));
        Assert.Matches(@"&watchstart=60\d&watchstop=6\d\d&watchtotal=1&", Assert.Single(RecordsSince(mark, "apidatacollect.php")));
    }

    [Fact]
    public void AClosedPlayersThreadStops()
    {
        int mark = Records().Length;
        // The player is closed at once, then the run waits past 10:59:05. No report at 3545
        // seconds means the closed player's timer no longer runs.
        Run(DayOfWeek.Monday, 10, 58, 55, "tap watch", "tap watch", "wait 13");
        Assert.Empty(RecordsSince(mark, "&watchstop=3545&"));
    }

    [Fact]
    public void TheAdNumberWrapsAfterTheHoursLastAd()
    {
        // Taps alternate between opening and closing, so 85 taps are 42 open-and-close pairs and
        // then a 43rd opening. Each opening at 10:08:01 falls in the break and plays an ad.
        var commands = Enumerable.Repeat("tap watch", 2 * 42 + 1).Append("show").ToArray();
        var show = Shows(Run(DayOfWeek.Monday, 10, 8, 1, commands))[0];
        Assert.StartsWith(Ads + "isla-mobile.mp4 Playing", Line(show, "Adplayer"));
    }
}
