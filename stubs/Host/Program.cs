// The start: a console stand-in for the platform. It starts the app, then reads typed commands,
// one a line, until `quit` or the end of its input.

var platform = new Host.Platform(Console.Out, Environment.GetEnvironmentVariable("HOST_PREFERENCES") ?? "talbelia.prefs.json", e =>
{
    Console.WriteLine("The app has stopped: " + e);
    Environment.Exit(1);
});
platform.Start();
Console.WriteLine("Ready: show, tap NAME, tap LIST INDEX, select LIST INDEX, type NAME TEXT, yes, no, wait SECONDS, network on|off, back, quit");
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.StartsWith("wait ")) Thread.Sleep(TimeSpan.FromSeconds(double.Parse(line[5..])));
    else if (line.Trim().Length > 0) platform.Do(line);
}
// Ends the app as a platform does, whatever threads it still runs.
Environment.Exit(0);
