/*
 * Each test starts the app in this process on the real clock, opens the schedule with host
 * commands, and polls with Until because the day's lists fill in after the tap. The schedule shows
 * three lists side by side: ListLabel holds the hours, ListImg the images and Listtitle the
 * titles, and items with the same index belong to one slot. The expected titles follow a rotation
 * of five shows.
 */
using static Tests.App;

namespace Tests;

// Runs on the real clock. Monday's fourth slot is Kusina ni Lola at 2:30am.
public class ScheduleTests
{
    [Fact]
    public void TheScheduleOpensOnTodayAndCloses()
    {
        Start();
        Do("tap schedule");
        // Reading before the titles arrive would give empty lists.
        Until("Listtitle", titles => titles != "");
        var show = Show();
        int today = (int)DateTime.Now.DayOfWeek;
        // The button array is indexed by DayOfWeek's number, so Sunday is 0.
        Assert.EndsWith("DodgerBlue", Line(show, new[] { "sundaybtn", "mondaybtn", "tuesdaybtn", "wednesdaybtn", "thursdaybtn", "fridaybtn", "saturdaybtn" }[today]));
        string[] shows = ["Morning Kapihan", "Kusina ni Lola", "Barangay Beat", "Tawa Tayo", "Gabi ng Kuwento"];
        // A day's first show comes 24 slots after the previous day's first, in a rotation of five.
        // Monday gives 24 % 5 = 4, Gabi ng Kuwento, and Tuesday gives 48 % 5 = 3, Tawa Tayo.
        Assert.Equal(("12:00am", shows[today * 24 % 5]), (Items(show, "ListLabel")[0], Items(show, "Listtitle")[0]));
        Assert.Equal(Items(show, "ListLabel").Length, Items(show, "ListImg").Length);
        Do("tap schedule");
        // A second tap on schedule closes the lists, so their lines are gone.
        Assert.Null(Line(Show(), "ListLabel"));
    }

    [Fact]
    public void AnotherDayShowsThatDaysListsAlignedAndHighlightsItsButton()
    {
        Start();
        Do("tap schedule");
        Until("Listtitle", titles => titles != "");
        Do("tap mondaybtn");
        // Monday's list begins with Gabi ng Kuwento, so this waits until Monday's data has
        // replaced today's.
        Until("Listtitle", titles => titles.StartsWith("Gabi ng Kuwento"));
        var show = Show();
        Assert.Equal("[Mon] DodgerBlue", Line(show, "mondaybtn"));
        Assert.All(new[] { "sundaybtn", "tuesdaybtn", "wednesdaybtn", "thursdaybtn", "fridaybtn", "saturdaybtn" }, name => Assert.EndsWith("MediumBlue", Line(show, name)));
        string[] hours = Items(show, "ListLabel"), images = Items(show, "ListImg"), titles = Items(show, "Listtitle");
        Assert.Equal(hours.Length, images.Length);
        Assert.Equal(hours.Length, titles.Length);
        Assert.Equal(("2:30am", "kusina.jpg", "Kusina ni Lola"), (hours[3], Path.GetFileName(images[3]), titles[3]));
    }

    [Fact]
    public void ATileOpensItsShowsDetailsAndClosingClearsThem()
    {
        Start();
        Do("tap schedule");
        Until("Listtitle", titles => titles != "");
        Do("tap mondaybtn");
        Until("Listtitle", titles => titles.StartsWith("Gabi ng Kuwento"));
        // The number after the list name is the index of the item that is tapped.
        Do("tap Listtitle 3");
        Until("detailstitle", title => title != null);
        var show = Show();
        Assert.Equal("Kusina ni Lola", Line(show, "detailstitle"));
        Assert.Equal("2019", Line(show, "detailsyear"));
        Assert.EndsWith("kusina.jpg", Line(show, "detailsimg"));
        Do("tap closedetails");
        Assert.Null(Line(Show(), "detailstitle"));
        // The label is read directly, since the screen leaves out an empty label and could not
        // tell it from a missing one.
        Assert.Equal("", Home.FindByName<Label>("detailstitle").Text);
    }

    [Fact]
    public void AShowWithoutDetailsAndAFailedDayLeaveTheAppRunning()
    {
        Start();
        Do("tap schedule");
        Until("Listtitle", titles => titles != "");
        // The change runs on the app's loop, and it replaces the titles with one that has no
        // details.
        App.Platform.Loop.Invoke(() => Home.FindByName<ListView>("Listtitle").ItemsSource = new[] { "Lost Show" });
        Do("tap Listtitle 0");
        Wait(2);
        var show = Show();
        Assert.Equal((null, "[Close]"), (Line(show, "detailstitle"), Line(show, "closedetails"))); // open and blank
        // The private field is set through reflection to an address without schedules, so the
        // day's fetch fails.
        SetField("urllink", "https://talbelia.example/gone/");
        Do("tap mondaybtn");
        Wait(2);
        Assert.Equal("", Do("yes")); // `yes` answers the open warning; with none open it is refused
    }

    [Fact]
    public void TheWindowButtonsChangeNothing()
    {
        Start();
        // The banner line is dropped because the banner turns on the real clock between the two
        // readings.
        string Screen() => string.Join("\n", Show().Split('\n').Where(line => !line.StartsWith("imgSlider")));
        var before = Screen();
        Do("tap fullscreen");
        Do("tap maximize");
        Do("tap minimize");
        Assert.Equal(before, Screen());
    }
}
