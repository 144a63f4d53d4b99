// Starts the app as the host stand-in does and drives it with the host's own commands; the
// app runs on the real clock here, and in a host process of its own where a test sets the clock.
using System.Reflection;
using TalbeLia;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

public static class App
{
    static readonly StringWriter screen = new();
    static readonly TextWriter output = TextWriter.Synchronized(screen);
    static Exception crash;
    public static readonly Host.Platform Platform = new(output, Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"), e => crash = e);

    // Makes the platform, and so its preferences, ready before any member is used.
    static App() { }

    // A fresh start of the app in this process, on the real clock; the rows have loaded when it
    // returns what the start printed.
    public static string Start()
    {
        int mark = Printed.Length;
        crash = null;
        Platform.Start();
        for (int i = 0; i < 100 && Line(Show(), "signout_button") == null; i++) Thread.Sleep(100);
        return Printed[mark..];
    }

    public static void Prefer<T>(string key, T value) => Microsoft.Maui.Storage.Preferences.Default.Set(key, value);

    // Runs the host program in a process of its own whose clock libfaketime starts at the given
    // weekday and time of next week, feeds it the commands, and returns what it printed.
    public static string Run(DayOfWeek day, int hour, int minute, int second, params string[] commands)
    {
        var at = NextWeek(day).AddHours(hour).AddMinutes(minute).AddSeconds(second);
        var root = AppContext.BaseDirectory[..AppContext.BaseDirectory.LastIndexOf("/tests/")];
        var start = new System.Diagnostics.ProcessStartInfo("dotnet", $"{root}/stubs/Host/bin/Debug/net10.0/Host.dll")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        start.Environment["LD_PRELOAD"] = Environment.GetEnvironmentVariable("FAKETIME_LIB");
        start.Environment["FAKETIME"] = at.ToString("@yyyy-MM-dd HH:mm:ss");
        start.Environment["HOST_PREFERENCES"] = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        using var host = System.Diagnostics.Process.Start(start);
        foreach (var command in commands.Append("quit")) host.StandardInput.WriteLine(command);
        host.StandardInput.Close();
        string printed = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        Assert.DoesNotContain("The app has stopped", printed);
        return printed;
    }

    public static DateTime NextWeek(DayOfWeek day) => DateTime.Today.AddDays(7 + (day - DateTime.Today.DayOfWeek));

    // Each `show` in what the host printed.
    public static string[] Shows(string printed) => printed.Split("pages: ")[1..];

    // Runs a host command and returns what it printed.
    public static string Do(string command)
    {
        int mark = Printed.Length;
        Platform.Do(command);
        Assert.Null(crash);
        return Printed[mark..];
    }

    public static string Show() => Do("show");

    public static void Wait(double seconds)
    {
        Thread.Sleep(TimeSpan.FromSeconds(seconds));
        Assert.Null(crash);
    }

    // Shows the screen until what it prints for a name is done, and returns that.
    public static string Until(string name, Func<string, bool> done, double seconds = 10)
    {
        string value = null;
        for (var clock = System.Diagnostics.Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < seconds && !done(value = Line(Show(), name));)
            Thread.Sleep(200);
        return value;
    }

    static string Printed { get { lock (output) return screen.ToString(); } }

    // What `show` printed for a name, or null when it isn't on the screen.
    public static string Line(string show, string name) =>
        show.Split('\n').FirstOrDefault(line => line.StartsWith(name + ": "))?[(name.Length + 2)..].TrimEnd();

    public static string[] Items(string show, string list) => Line(show, list)?.Split(" | ") ?? [];

    public static MainPage Home => (MainPage)((NavigationPage)Application.Current.Windows[0].Page).RootPage;

    public static void SetField(string name, object value) =>
        typeof(MainPage).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Home, value);

    // The records file's lines since a mark taken with Records().Length.
    public static string[] Records()
    {
        string file = Environment.GetEnvironmentVariable("SERVE_RECORDS");
        return File.Exists(file) ? File.ReadAllLines(file) : [];
    }
}
