// Stand-ins for the device services that MAUI Essentials doesn't implement on plain net10.0:
// preferences kept in a JSON file, a network that the user switches, an Android tablet's device
// information, and a display that keeps KeepScreenOn.
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Host;

public sealed class FilePreferences(string file) : IPreferences
{
    readonly Dictionary<string, string> values = File.Exists(file)
        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new();

    /// <summary>
    /// All members ignore sharedName and use one store, whereas MAUI Preferences keeps the values
    /// of each shared name apart.
    /// </summary>
    public bool ContainsKey(string key, string sharedName = null) => values.ContainsKey(key);
    public void Remove(string key, string sharedName = null) { values.Remove(key); Save(); }
    public void Clear(string sharedName = null) { values.Clear(); Save(); }
    public void Set<T>(string key, T value, string sharedName = null)
    {
        values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
        Save();
    }
    public T Get<T>(string key, T defaultValue, string sharedName = null) =>
        values.TryGetValue(key, out var value) ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture) : defaultValue;

    void Save() => File.WriteAllText(file, JsonSerializer.Serialize(values));
}

public sealed class Network : IConnectivity
{
    public NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.WiFi];
    /// <summary>
    /// Handlers are dropped, so switching NetworkAccess raises no ConnectivityChanged, unlike MAUI
    /// Connectivity, which raises it when access changes.
    /// </summary>
    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
}

public sealed class Tablet : IDeviceInfo, IDeviceDisplay
{
    public string Model => "Host tablet";
    public string Manufacturer => "Host";
    public string Name => "host-tablet";
    public string VersionString => "14";
    public Version Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Tablet;
    public DeviceType DeviceType => DeviceType.Virtual;

    /// <summary>
    /// Only stored here, whereas MAUI's DeviceDisplay keeps the screen awake while this is true.
    /// </summary>
    public bool KeepScreenOn { get; set; }
    public DisplayInfo MainDisplayInfo => new(1920, 1200, 1, DisplayOrientation.Landscape, DisplayRotation.Rotation0);
    public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }

    // Essentials keeps each service in a static that only it sets: put the stand-ins there.
    public static void Install(IPreferences preferences, IConnectivity network, Tablet tablet)
    {
        const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(Preferences).GetField("defaultImplementation", hidden).SetValue(null, preferences);
        typeof(Connectivity).GetMethod("SetCurrent", hidden).Invoke(null, [network]);
        typeof(DeviceInfo).GetMethod("SetCurrent", hidden).Invoke(null, [tablet]);
        typeof(DeviceDisplay).GetMethod("SetCurrent", hidden).Invoke(null, [tablet]);
    }
}
