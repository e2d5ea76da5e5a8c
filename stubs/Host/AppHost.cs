// What Android does for a MAUI app, here: the UI thread, the Essentials services, the window
// with its MauiContext, realizing Shell pages, the lifecycle and the dialogs.
using System.Collections.Concurrent;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;

namespace ElnoDor.Host;

public class AppHost
{
    /// <summary>The one UI thread of this process, MAUI's dispatcher since the first host.</summary>
    public static readonly UiThread Ui = new();

    static AppHost() => DispatcherProvider.SetCurrent(Ui);

    public Device Device { get; }
    public Window Window { get; private set; }
    public IMauiContext Context { get; private set; }
    /// <summary>Dialogs waiting for an answer, oldest first.</summary>
    public List<Dialog> Dialogs { get; } = new();
    /// <summary>Everything the app asked of the device, in order.</summary>
    public ConcurrentQueue<string> Requests { get; } = new();

    /// <summary>The device is installed first, as Android's is there before the app's classes.</summary>
    public AppHost(string dataFolder)
    {
        Device = new Device(dataFolder, Report);
        Device.Install();
    }

    public void Report(string request) => Requests.Enqueue(request);

    /// <summary>Builds the app, opens the window (on the UI thread).</summary>
    public void Open(Func<MauiApp> build) => Ui.Invoke(() =>
    {
        Context = new MauiContext(new Services(build().Services, this));
        var app = Context.Services.GetRequiredService<IApplication>();
        Window = (Window)app.CreateWindow(new ActivationState(Context));
        Window.Handler = new Handler(Context);
        Window.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Window.Page)) Realize(); };
        Window.ModalPushed += (s, e) => Realize();
        ((IWindow)Window).Created();
        Realize();
    });

    /// <summary>The page the user sees: the top modal page, else the Shell's current page.</summary>
    public Page CurrentPage => Ui.Invoke(() =>
    {
        Realize();
        var modal = Window?.Navigation.ModalStack;
        if (modal?.Count > 0) return modal[^1];
        var page = Window?.Page;
        if (page is Shell shell) return shell.CurrentPage ?? shell;
        return page;
    });

    /// <summary>Does what the platform renderers do: create the current ShellContent's page
    /// and give the shown pages a handler.</summary>
    public void Realize()
    {
        if (realizing) return;
        realizing = true;
        try { RealizeShown(); }
        finally { realizing = false; }
    }

    bool realizing;

    void RealizeShown()
    {
        if (Window?.Page is Shell shell)
        {
            if (shell.Handler == null)
            {
                shell.Handler = new Handler(Context);
                shell.Navigated += (s, e) => Realize();
            }
            var content = shell.CurrentItem?.CurrentItem?.CurrentItem;
            if (content != null) Enable(((IShellContentController)content).GetOrCreateContent());
            foreach (var p in shell.CurrentItem?.CurrentItem?.Navigation.NavigationStack ?? new List<Page>()) Enable(p);
        }
        else Enable(Window?.Page);
        foreach (var p in Window?.Navigation.ModalStack ?? new List<Page>()) Enable(p);
    }

    static readonly PropertyInfo platformEnabled =
        typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

    void Enable(Page page)
    {
        if (page == null || page.Handler != null) return;
        platformEnabled.SetValue(page, true);
        page.Handler = new Handler(Context);
        // The platform's carousel scrolls to a new Position and makes that item the current one.
        foreach (var c in page.GetVisualTreeDescendants().OfType<CarouselView>())
            c.PositionChanged += (s, e) => c.CurrentItem = c.ItemsSource?.Cast<object>().ElementAtOrDefault(e.CurrentPosition);
    }

    /// <summary>Waits until the UI thread has had nothing to do for a moment (at most 3 s).</summary>
    public void Settle()
    {
        for (int quiet = 0, i = 0; quiet < 3 && i < 30; i++)
        {
            Thread.Sleep(100);
            quiet = Ui.Idle ? quiet + 1 : 0;
        }
    }

    // Lifecycle, as Android drives the activity's window
    public void Lifecycle(string step) => Ui.Invoke(() =>
    {
        var w = (IWindow)Window;
        switch (step)
        {
            case "activated": w.Activated(); break;
            case "deactivated": w.Deactivated(); break;
            case "stopped": w.Stopped(); break;
            case "resumed": w.Resumed(); break;
            case "destroying": w.Destroying(); break;
        }
    });

    Task<bool> Alert(Page page, AlertArguments a)
    {
        var d = new Dialog(a.Title, a.Message, new[] { a.Accept, a.Cancel }.Where(b => b != null).ToArray());
        lock (Dialogs) Dialogs.Add(d);
        Report("dialog: " + d);
        return d.Answer.Task.ContinueWith(t => t.Result == a.Accept && a.Accept != null);
    }

    Task<string> ActionSheet(Page page, ActionSheetArguments a)
    {
        var buttons = new[] { a.Destruction }.Concat(a.Buttons ?? new string[0]).Append(a.Cancel).Where(b => b != null);
        var d = new Dialog(a.Title, null, buttons.ToArray());
        lock (Dialogs) Dialogs.Add(d);
        Report("dialog: " + d);
        return d.Answer.Task;
    }

    /// <summary>Answers the oldest dialog with one of its buttons (by text or number from 1).</summary>
    public bool Answer(string button)
    {
        Dialog d;
        lock (Dialogs) d = Dialogs.FirstOrDefault();
        if (d == null) return false;
        var choice = int.TryParse(button, out var n) && n >= 1 && n <= d.Buttons.Length ? d.Buttons[n - 1]
            : d.Buttons.FirstOrDefault(b => b.Equals(button, StringComparison.OrdinalIgnoreCase));
        if (choice == null) return false;
        lock (Dialogs) Dialogs.Remove(d);
        Ui.Invoke(() => d.Answer.SetResult(choice));
        return true;
    }

    public class Dialog
    {
        public string Title, Message;
        public string[] Buttons;
        public TaskCompletionSource<string> Answer = new();
        public Dialog(string title, string message, string[] buttons) { Title = title; Message = message; Buttons = buttons; }
        public override string ToString() =>
            $"{Title}{(Message != null ? " | " + Message : "")} [{string.Join("] [", Buttons)}]";
    }

    /// <summary>The app's services plus the host's dialog handlers, looked up by key.</summary>
    class Services : IKeyedServiceProvider
    {
        readonly IServiceProvider inner;
        readonly AppHost host;
        public Services(IServiceProvider inner, AppHost host) { this.inner = inner; this.host = host; }
        public object GetService(Type type) => type == typeof(IServiceProvider) ? this : inner.GetService(type);
        public object GetKeyedService(Type type, object key) => key switch
        {
            "Microsoft.Maui.Controls.DisplayAlert" => new Func<Page, AlertArguments, Task<bool>>(host.Alert),
            "Microsoft.Maui.Controls.DisplayActionSheet" => new Func<Page, ActionSheetArguments, Task<string>>(host.ActionSheet),
            _ => (inner as IKeyedServiceProvider)?.GetKeyedService(type, key),
        };
        public object GetRequiredKeyedService(Type type, object key) =>
            GetKeyedService(type, key) ?? throw new InvalidOperationException("No service " + type + " " + key);
    }

    /// <summary>A handler with no platform view: it carries the MauiContext.</summary>
    class Handler : IViewHandler
    {
        public Handler(IMauiContext context) => MauiContext = context;
        public IMauiContext MauiContext { get; private set; }
        public IElement VirtualView { get; private set; }
        IView IViewHandler.VirtualView => VirtualView as IView;
        public object PlatformView => null;
        public object ContainerView => null;
        public bool HasContainer { get; set; }
        public void SetMauiContext(IMauiContext context) => MauiContext = context;
        public void SetVirtualView(IElement view) => VirtualView = view;
        public void UpdateValue(string property) { }
        public void Invoke(string command, object args) { }
        public void DisconnectHandler() { }
        public Size GetDesiredSize(double w, double h) => Size.Zero;
        public void PlatformArrange(Rect frame) { }
    }
}
