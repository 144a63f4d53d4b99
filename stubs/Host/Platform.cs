// Stand-in for the platform MAUI runs on, an Android tablet: it starts the app as a platform
// does, gives its window and pages minimal handlers, shows dialogs as text and takes typed
// commands. It draws nothing; `show` prints what the screen holds.
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Networking;
using TalbeLia;

namespace Host;

public sealed class Platform
{
    public readonly Loop Loop;
    public readonly Network Network = new();
    public readonly Tablet Tablet = new();
    readonly TextWriter output;
    MauiContext context;
    NavigationPage navigation;
    TaskCompletionSource<bool> dialog;

    public Platform(TextWriter output, string preferencesFile, Action<Exception> crashed)
    {
        this.output = output;
        Loop = new Loop(crashed);
        DispatcherProvider.SetCurrent(Loop);
        Tablet.Install(new FilePreferences(preferencesFile), Network, Tablet);
    }

    // The platform's start: the app from MauiProgram, its window, and a handler for each.
    public void Start() => Loop.Invoke(() =>
    {
        var app = MauiProgram.CreateMauiApp();
        context = new MauiContext(new ServiceCollection()
            .AddKeyedSingleton<Func<Page, AlertArguments, Task<bool>>>("Microsoft.Maui.Controls.DisplayAlert", Alert)
            .BuildServiceProvider());
        // Passing null gives the app no activation state, where a running MAUI platform passes its
        // own when it asks for a window.
        var window = (Window)app.Services.GetRequiredService<IApplication>().CreateWindow(null);
        window.Handler = WithContext(new WindowHandler());
        navigation = (NavigationPage)window.Page;
        navigation.Pushed += (_, e) => e.Page.Handler = WithContext(new PageHandler());
        navigation.Handler = WithContext(new PageHandler());
        navigation.RootPage.Handler = WithContext(new PageHandler());
    });

    public void Do(string line) => Loop.Invoke(() =>
    {
        var words = line.Trim().Split(' ', 3);
        var page = navigation.CurrentPage;
        try
        {
            switch (words[0])
            {
                case "show": Show(page); break;
                case "tap" when words.Length == 2: Tap(Find(page, words[1])); break;
                case "tap": Tap(ItemView(Find(page, words[1]), words)); break;
                case "select": ((SelectableItemsView)Find(page, words[1])).SelectedItem = Item(Find(page, words[1]), words); break;
                case "type": ((Entry)Find(page, words[1])).Text = words.Length > 2 ? words[2] : ""; break;
                case "yes" or "no" when dialog != null: dialog.SetResult(words[0] == "yes"); break;
                case "network": Network.NetworkAccess = words[1] == "on" ? NetworkAccess.Internet : NetworkAccess.None; break;
                case "back": navigation.PopAsync(); break;
                default: throw new Refused("unknown command: " + line);
            }
        }
        catch (Refused refused)
        {
            output.WriteLine(refused.Message);
        }
    });

    Task<bool> Alert(Page page, AlertArguments alert)
    {
        output.WriteLine($"DIALOG {alert.Title}: {alert.Message} [{alert.Accept ?? alert.Cancel}]" + (alert.Accept != null ? $" [{alert.Cancel}]" : ""));
        dialog = new TaskCompletionSource<bool>();
        return dialog.Task.ContinueWith(answer => { dialog = null; return answer.Result; });
    }

    void Show(Page page)
    {
        output.WriteLine("pages: " + string.Join(" > ", navigation.Navigation.NavigationStack.Select(p => p.GetType().Name)));
        Describe(page, null);
        output.WriteLine("KeepScreenOn: " + Tablet.KeepScreenOn);
    }

    // Each visible element that shows something, under its name or the name of the nearest named
    // element that holds it.
    void Describe(Element element, string owner)
    {
        owner = element.StyleId ?? owner;
        if (element is VisualElement { IsVisible: false }) return;
        string text = element switch
        {
            Label label => label.Text,
            Entry entry => entry.Text,
            Image image => Source(image.Source),
            ImageButton button => Source(button.Source),
            Button button => $"[{button.Text}]" + Paint((button.Background as SolidColorBrush)?.Color ?? button.BackgroundColor)
                + (button.BorderColor != null ? " border" + Paint(button.BorderColor) : ""),
            MediaElement player => $"{player.Source} {player.CurrentState} at {player.Position}",
            ItemsView or ListView => string.Join(" | ", Items(element).Select(item => item is ShowData show ? show.showtitle : item?.ToString())),
            _ => null
        };
        if (owner != null && text != null) output.WriteLine($"{owner}: {text}");
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>()) Describe(child, owner);
    }

    static string Source(ImageSource source) => source switch
    {
        UriImageSource uri => uri.Uri?.ToString(),
        FileImageSource file => file.File,
        _ => source?.ToString()
    };

    static string Paint(Color color) => color == null ? "" :
        " " + (typeof(Colors).GetFields().FirstOrDefault(f => color.Equals(f.GetValue(null)))?.Name ?? color.ToArgbHex());

    static Element Find(Page page, string name) => page.FindByName(name) as Element ?? throw new Refused("no element " + name);

    // The item that the command's index names.
    static object Item(Element list, string[] words)
    {
        var items = Items(list);
        return words.Length > 2 && int.TryParse(words[2], out int index) && index >= 0 && index < items.Count
            ? items[index] : throw new Refused("no such item in " + words[1]);
    }

    static List<object> Items(Element list) =>
        ((list as ItemsView)?.ItemsSource ?? (list as ListView)?.ItemsSource ?? Array.Empty<object>()).Cast<object>().ToList();

    // The view the list's ItemTemplate makes for one of its items, as the list would show it.
    static Element ItemView(Element list, string[] words)
    {
        var item = Item(list, words);
        var template = (list as ItemsView)?.ItemTemplate ?? (list as ListView)?.ItemTemplate ?? throw new Refused("its items have no buttons");
        // Each call builds a new view from the template instead of using the one a list has on
        // screen, so anything set on the view from an earlier tap is gone.
        var content = (BindableObject)template.CreateContent();
        content.BindingContext = item;
        return content is ViewCell cell ? cell.View : (Element)content;
    }

    static void Tap(Element element)
    {
        var button = element as IButton ?? element.GetVisualTreeDescendants().OfType<IButton>().FirstOrDefault() ?? throw new Refused("nothing to tap");
        // Only Clicked is raised, whereas a touch on a MAUI button on a device also raises Pressed
        // and Released.
        button.Clicked();
    }

    T WithContext<T>(T handler) where T : IElementHandler
    {
        handler.SetMauiContext(context);
        return handler;
    }

    sealed class Refused(string message) : Exception(message);

    sealed class WindowHandler() : ElementHandler<IWindow, object>(new PropertyMapper<IWindow, WindowHandler>())
    {
        protected override object CreatePlatformElement() => new();
    }

    // A page that holds a navigation stack hears each change at once as done.
    sealed class PageHandler() : ViewHandler<IView, object>(new PropertyMapper<IView, PageHandler>(), new CommandMapper<IView, PageHandler>
    {
        ["RequestNavigation"] = (_, view, request) => ((IStackNavigation)view).NavigationFinished(((NavigationRequest)request).NavigationStack)
    })
    {
        protected override object CreatePlatformView() => new();
    }
}
