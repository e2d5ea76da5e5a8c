// The console is the phone's screen and touch: Render prints the current page as text, Run does
// one typed command on it.
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace ElnoDor.Host;

public class Screen
{
    readonly AppHost host;
    readonly ConditionalWeakTable<object, Dictionary<object, Element>> rows = new();
    public Screen(AppHost host) => this.host = host;

    /// <summary>The current page as text: title, toolbar, controls (name: text), list rows, dialogs.</summary>
    public string Render() => AppHost.Ui.Invoke(() =>
    {
        var page = host.CurrentPage;
        var sb = new StringBuilder();
        sb.AppendLine($"== {page?.Title} ({page?.GetType().Name})");
        var tools = page?.ToolbarItems.Select(t => ToolText(t) + Off(t)).ToList();
        if (tools?.Count > 0) sb.AppendLine("toolbar: " + string.Join(", ", tools));
        if (page != null) Walk(page, sb, "");
        lock (host.Dialogs)
            foreach (var d in host.Dialogs) sb.AppendLine("dialog: " + d);
        return sb.ToString();
    });

    static string ToolText(ToolbarItem t) => t.Text is { Length: > 0 } ? t.Text : (t.IconImageSource as FileImageSource)?.File;

    // A disabled toolbar item or button is marked; a tap on it does nothing.
    static string Off(object e) => e is ToolbarItem { IsEnabled: false } or Button { IsEnabled: false } or ImageButton { IsEnabled: false } ? " (disabled)" : "";

    static string Name(Element e) => string.IsNullOrEmpty(e.StyleId) ? "" : $"[{e.StyleId}] ";

    static bool Tappable(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    void Walk(Element e, StringBuilder sb, string indent)
    {
        if (e is VisualElement { IsVisible: false }) return;
        var line = Describe(e);
        if (line != null)
            sb.Append(indent).Append(Name(e)).Append(line).AppendLine(Tappable(e) ? " (tap)" : "");
        else if (e is View && e.StyleId != null && Tappable(e))
            sb.Append(indent).Append(Name(e)).AppendLine("(tap)");
        if (e is ItemsView or ListView)
        {
            int i = 1;
            foreach (var row in Rows(e))
            {
                var texts = new List<string>();
                Collect(row.Value, texts);
                sb.Append(indent).Append($"  #{i++}: ").AppendLine(string.Join(" | ", texts));
            }
            return;
        }
        foreach (var child in Children(e)) Walk(child, sb, indent);
    }

    static IEnumerable<Element> Children(Element e) => e switch
    {
        ViewCell c => new[] { c.View },
        _ => ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>(),
    };

    /// <summary>A row's texts and named controls on one line.</summary>
    void Collect(Element e, List<string> texts)
    {
        if (e is VisualElement { IsVisible: false }) return;
        var line = Describe(e);
        if (e is Label && line != null) texts.Add(line.Substring(line.IndexOf(':') + 2));
        else if (e.StyleId != null && e is View) texts.Add($"[{e.StyleId}]" + (e is Switch or CheckBox ? line[line.IndexOf(':')..] : "") + Off(e));
        else if (line != null) texts.Add(line);
        foreach (var child in Children(e)) Collect(child, texts);
    }

    static string Describe(Element e) => e switch
    {
        Label l => "label: " + (l.FormattedText?.ToString() ?? l.Text),
        Button b => "button: " + b.Text + Off(b),
        ImageButton ib => "imagebutton: " + (ib.Source as FileImageSource)?.File + Off(ib),
        Entry en => $"entry: {en.Text}" + (string.IsNullOrEmpty(en.Placeholder) ? "" : $" ({en.Placeholder})"),
        Switch s => "switch: " + (s.IsToggled ? "on" : "off"),
        CheckBox c => "checkbox: " + (c.IsChecked ? "[x]" : "[ ]"),
        Picker p => $"picker: {p.SelectedItem} ({p.Title}; {p.ItemsSource?.Count ?? p.Items.Count} items)",
        ActivityIndicator a => a.IsRunning ? "busy" : null,
        CarouselView or CollectionView or ListView => $"list: {Items(e).Count} rows",
        Image i when i.StyleId != null => "image: " + (i.Source as FileImageSource)?.File,
        _ => null,
    };

    static List<object> Items(Element list) =>
        ((list as ItemsView)?.ItemsSource ?? (list as ListView)?.ItemsSource)?.Cast<object>().ToList() ?? new();

    /// <summary>The list's rows, built from its ItemTemplate with the item as BindingContext
    /// and kept while the item stays in the list.</summary>
    List<KeyValuePair<object, Element>> Rows(Element list)
    {
        var made = rows.GetOrCreateValue(list);
        var template = (list as ItemsView)?.ItemTemplate ?? (list as ListView)?.ItemTemplate;
        var result = new List<KeyValuePair<object, Element>>();
        foreach (var item in Items(list))
        {
            if (!made.TryGetValue(item, out var row))
            {
                row = (Element)template?.CreateContent() ?? new Label { Text = item?.ToString() };
                row.Parent = list;
                row.BindingContext = item;
                made[item] = row;
            }
            result.Add(new(item, row));
        }
        foreach (var gone in made.Keys.Except(result.Select(r => r.Key)).ToList()) made.Remove(gone);
        return result;
    }

    int shown;

    /// <summary>The screen and what the app asked of the device since the last call.</summary>
    public string Show()
    {
        var text = Render();
        var requests = host.Requests.ToArray();
        foreach (var r in requests.Skip(shown)) text += "* " + r + "\n";
        shown = requests.Length;
        return text;
    }

    /// <summary>Waits until the screen or the device requests contain the text (at most 15 s).</summary>
    public bool WaitFor(string text, int ms = 15000)
    {
        for (var until = DateTime.Now.AddMilliseconds(ms); DateTime.Now < until; Thread.Sleep(100))
            if (Render().Contains(text) || host.Requests.Any(r => r.Contains(text))) return true;
        return false;
    }

    // ---- touch ----

    /// <summary>Runs one command; returns null when done, else what went wrong.</summary>
    public string Run(string command)
    {
        var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        string first = words.Length > 1 ? words[1] : null, rest = words.Length > 2 ? words[2] : null;
        string arguments = words.Length > 2 ? first + " " + rest : first;
        try
        {
            return words[0].ToLowerInvariant() switch
            {
                "type" => Ui(() => Find(first) switch
                {
                    InputView input => Do(() => input.Text = rest ?? ""),
                    _ => "no entry " + first,
                }),
                "tap" => Ui(() => Tap(arguments)),
                "toggle" => Ui(() => Find(first) switch
                {
                    Switch s => Do(() => s.IsToggled = rest == null ? !s.IsToggled : rest == "on"),
                    CheckBox c => Do(() => c.IsChecked = rest == null ? !c.IsChecked : rest == "on"),
                    _ => "no switch " + first,
                }),
                "pick" => Ui(() => Pick(first, rest)),
                "select" => Ui(() => Select(first, rest)),
                "wait" => WaitFor(arguments) ? null : "not seen: " + arguments,
                "answer" => host.Answer(arguments) ? null : "no such dialog button: " + arguments,
                "back" => Ui(() => Do(() => ((IWindow)host.Window).BackButtonClicked())),
                "go" => Ui(() => Do(() => Shell.Current.GoToAsync(first.StartsWith("/") ? first : "//" + first))),
                "flyout" => Ui(() => string.Join("\n", Shell.Current.Items.Where(i => i.IsVisible && i.FlyoutItemIsVisible)
                    .Select(i => i.Items.SelectMany(s => s.Items).FirstOrDefault(c => c.IsVisible))
                    .Where(c => c != null).Select(c => c.Title + " -> go " + c.Route))),
                _ => "unknown command " + words[0] + "; commands: type, tap, toggle, pick, select, answer, wait, back, go, flyout, scan, push, pause, resume, quit",
            };
        }
        catch (Exception ex) { return "failed: " + ex.Message; }
    }

    static string Ui(Func<string> f) => AppHost.Ui.Invoke(f);

    static string Do(Action a) { a(); return null; }

    /// <summary>A control of the current page by name, else by its text.</summary>
    public Element Find(string name) => Find(host.CurrentPage, name);

    Element Find(Element root, string name)
    {
        var all = All(root).ToList();
        return all.FirstOrDefault(e => e.StyleId == name)
            ?? all.FirstOrDefault(e => Text(e)?.Equals(name, StringComparison.OrdinalIgnoreCase) == true);
    }

    public IEnumerable<Element> All(Element e)
    {
        if (e is VisualElement { IsVisible: false }) yield break;
        yield return e;
        foreach (var c in Children(e).SelectMany(All)) yield return c;
    }

    static string Text(Element e) => e switch
    {
        Label l => l.FormattedText?.ToString() ?? l.Text,
        Button b => b.Text,
        ImageButton ib => (ib.Source as FileImageSource)?.File,
        _ => null,
    };

    string Tap(string what)
    {
        var page = host.CurrentPage;
        var tool = page.ToolbarItems.FirstOrDefault(t => t.StyleId == what || ToolText(t) == what);
        if (tool != null) return Off(tool) != "" ? what + " is disabled" : Do(() => ((IMenuItemController)tool).Activate());
        // "tap <row> <control>" or "tap <list> <row> <control>" taps a control in a list row
        var w = what.Split(' ', 3);
        Element list = null;
        int n = 0;
        if (w.Length > 1 && int.TryParse(w[0], out n))
            (list, what) = (All(page).FirstOrDefault(e => e is ItemsView or ListView), what.Substring(w[0].Length + 1));
        else if (w.Length > 1 && int.TryParse(w[1], out n) && Find(w[0]) is ItemsView or ListView)
            (list, what) = (Find(w[0]), w.Length > 2 ? w[2] : null);
        if (list != null)
        {
            var r = Rows(list);
            if (n < 1 || n > r.Count) return "no row " + n;
            // no control named: the row's tappable view (e.g. an image)
            var target = what == null ? All(r[n - 1].Value).FirstOrDefault(e => (e as View)?.GestureRecognizers.Count > 0) : Find(r[n - 1].Value, what);
            return target == null ? "no " + (what ?? "tappable view") + " in row " + n : Touch(target);
        }
        var e = Find(what);
        return e == null ? "nothing named " + what : Touch(e);
    }

    static readonly MethodInfo sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic);

    static string Touch(Element e)
    {
        if (Off(e) != "") return (e.StyleId ?? Text(e)) + " is disabled";
        switch (e)
        {
            case Button b: ((IButtonController)b).SendClicked(); return null;
            case ImageButton ib: ((IButtonController)ib).SendClicked(); return null;
            case Switch s: s.IsToggled = !s.IsToggled; return null;
            case CheckBox c: c.IsChecked = !c.IsChecked; return null;
        }
        var tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
        if (tap == null) return "cannot tap " + e.GetType().Name;
        sendTapped.Invoke(tap, new object[] { e, null });
        return null;
    }

    string Pick(string name, string choice)
    {
        if (Find(name) is not Picker p) return "no picker " + name;
        var items = p.ItemsSource?.Cast<object>().Select(i => i?.ToString()).ToList() ?? p.Items.ToList();
        var i = items.FindIndex(s => s?.Equals(choice, StringComparison.OrdinalIgnoreCase) == true);
        if (i < 0 && int.TryParse(choice, out var n)) i = n - 1;
        if (i < 0 || i >= items.Count) return $"no '{choice}' in {name}: {string.Join(", ", items)}";
        p.SelectedIndex = i;
        return null;
    }

    string Select(string listOrRow, string row)
    {
        var page = host.CurrentPage;
        var list = row == null ? All(page).FirstOrDefault(e => e is ItemsView or ListView) : Find(listOrRow);
        var n = int.Parse(row ?? listOrRow);
        var items = Items(list);
        if (n < 1 || n > items.Count) return "no row " + n;
        var item = items[n - 1];
        switch (list)
        {
            case SelectableItemsView s: s.SelectedItem = item; break;
            case ListView l:
                l.SelectedItem = item;
                l.NotifyRowTapped(n - 1, Rows(l)[n - 1].Value as Cell);
                break;
            case CarouselView c: c.CurrentItem = item; break;
            default: return "not a list";
        }
        return null;
    }
}
