// The phone: the device this stand-in of the Android host plays. It runs the app's activities on one
// UI loop as Android does, shows the current screen as text (the page's title, its tabs and toolbar
// items, then every visible element, numbered) and takes the typed commands of the README. The tests
// drive the same phone in process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Android.App;
using Activity = Android.App.Activity;
using Switch = Xamarin.Forms.Switch;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

public class Phone : SynchronizationContext, IDisposable, IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
{
    public static Phone Current { get; private set; }

    /// <summary>The phone's language, as Android's default locale gives it (for example "es-ES").</summary>
    public string Language { get; }

    /// <summary>What went wrong inside the app: an exception that reached the UI loop.</summary>
    public List<string> Errors { get; } = new List<string>();

    /// <summary>Addresses and intents the app handed to other apps (browser, dialer, mail).</summary>
    public List<string> OpenedUris { get; } = new List<string>();

    internal PhoneTicker Ticker { get; } = new PhoneTicker();

    readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
    readonly Thread uiThread;
    readonly List<Activity> activities = new List<Activity>();
    readonly List<AlertArguments> alerts = new List<AlertArguments>();
    readonly List<ActionSheetArguments> sheets = new List<ActionSheetArguments>();
    readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
    readonly List<object> numbered = new List<object>();
    readonly ConditionalWeakTable<NavigationPage, NavigationPage> hooked = new ConditionalWeakTable<NavigationPage, NavigationPage>();
    List<Page> appeared = new List<Page>();
    Application application;
    IDisposable httpSubscription;
    int busy, requestsInFlight, operations, pushes, responsePending;
    long lastResponse;
    bool quit;
    OSNotificationOpenedResult coldPush;
    Type launcher;
    bool background;

    public bool OnUiThread => Thread.CurrentThread == uiThread;

    public Phone(string dataFolder, string language)
    {
        Current = this;
        Language = language;
        Directory.CreateDirectory(dataFolder);
        Plugin.Settings.CrossSettings.FilePath = Path.Combine(dataFolder, "settings.json");
        CrossConnectivity.Current.SetConnected(true);
        httpSubscription = DiagnosticListener.AllListeners.Subscribe(this);
        uiThread = new Thread(Loop) { IsBackground = true, Name = "phone UI" };
        uiThread.Start();
        Invoke(() =>
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => alerts.Add(alert));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, sheet) => sheets.Add(sheet));
        });
    }

    // ---------------------------------------------------------------- the UI loop

    void Loop()
    {
        SetSynchronizationContext(this);
        foreach (var work in queue.GetConsumingEnumerable())
        {
            Interlocked.Exchange(ref busy, 1);
            try
            {
                work();
                ShowChanges();
                // As on Android, a web view gets its renderer once a shown page holds it.
                foreach (var web in appeared.OfType<ContentPage>().SelectMany(p => new[] { p.Content }.Concat(Descendants(p.Content))).OfType<WebView>())
                    RendererOf(web);
            }
            catch (Exception e)
            {
                // On Android, an exception left unhandled on the UI thread ends the app. Here the
                // error is recorded, shown on the next screen, and the loop goes on with the next
                // work.
                lock (Errors) Errors.Add(e.ToString());
            }
            Interlocked.Exchange(ref busy, 0);
        }
    }

    /// <summary>
    /// The base SynchronizationContext hands posted work to the thread pool; this queues it on the
    /// UI loop instead.
    /// </summary>
    public override void Post(SendOrPostCallback callback, object state) => Post(() => callback(state));

    // An async void method of the app (an event handler) is running until it completes.
    public override void OperationStarted() => Interlocked.Increment(ref operations);

    public override void OperationCompleted() => Interlocked.Decrement(ref operations);

    /// <summary>
    /// Runs the callback on the UI loop and blocks until it ends, where the base class runs it on
    /// the caller's thread. A failure comes back wrapped in InvalidOperationException.
    /// </summary>
    public override void Send(SendOrPostCallback callback, object state) => Invoke(() => callback(state));

    public void Post(Action action)
    {
        // Work posted from another thread: the app's code going on after one response, as a rule.
        int pending;
        while (!OnUiThread && (pending = Volatile.Read(ref responsePending)) > 0 && Interlocked.CompareExchange(ref responsePending, pending - 1, pending) != pending)
        {
        }
        // Once Dispose has completed the queue, posted work is dropped without running.
        if (!queue.IsAddingCompleted)
            queue.Add(action);
    }

    /// <summary>Runs the action on the UI loop and waits for it.</summary>
    public void Invoke(Action action)
    {
        if (OnUiThread)
        {
            action();
            return;
        }
        Exception error = null;
        using var done = new ManualResetEventSlim();
        Post(() =>
        {
            try { action(); }
            catch (Exception e) { error = e; }
            finally { done.Set(); }
        });
        done.Wait();
        if (error != null)
            throw new InvalidOperationException(error.Message, error);
    }

    /// <summary>
    /// Nothing queued or running on the UI loop, no request in flight nor a response on its way back
    /// to the UI loop, no animation, and no event handler still at work unless it waits for an
    /// answer to an alert.
    /// </summary>
    bool Idle => queue.Count == 0 && Volatile.Read(ref busy) == 0 && Volatile.Read(ref requestsInFlight) == 0 && !Ticker.Running
        && (Volatile.Read(ref operations) <= 0 || alerts.Count + sheets.Count > 0)
        && (Volatile.Read(ref responsePending) == 0 || Stopwatch.GetElapsedTime(Volatile.Read(ref lastResponse)).TotalSeconds > 2);

    /// <summary>Waits until no request is in flight and no UI work is queued, for a moment.</summary>
    public void WaitIdle(int timeoutMs = 20000)
    {
        var watch = Stopwatch.StartNew();
        var quietSince = -1L;
        while (watch.ElapsedMilliseconds < timeoutMs)
        {
            if (!Idle)
                quietSince = -1;
            else if (quietSince < 0)
                quietSince = watch.ElapsedMilliseconds;
            else if (watch.ElapsedMilliseconds - quietSince >= 300)
                return;
            Thread.Sleep(10);
        }
    }

    // Requests in flight, as .NET's HTTP diagnostics tell them.
    public void OnNext(DiagnosticListener listener)
    {
        if (listener.Name == "HttpHandlerDiagnosticListener")
            listener.Subscribe(this);
    }

    public void OnNext(KeyValuePair<string, object> e)
    {
        if (Current != this)
            return;
        if (e.Key == "System.Net.Http.HttpRequestOut.Start")
            Interlocked.Increment(ref requestsInFlight);
        else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
        {
            // The response is read before the app's code goes on, back on the UI loop.
            Volatile.Write(ref lastResponse, Stopwatch.GetTimestamp());
            Interlocked.Increment(ref responsePending);
            Interlocked.Decrement(ref requestsInFlight);
        }
    }

    public void OnCompleted() { }

    public void OnError(Exception error) { }

    // ---------------------------------------------------------------- activities

    /// <summary>Starts the activity marked MainLauncher in the app's assembly, as Android would.</summary>
    public void Boot(Assembly app)
    {
        launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        Invoke(() => StartActivity(launcher, null));
        if (coldPush != null)
            WaitForPage(0);
        WaitIdle();
    }

    internal void StartActivity(Type type, Activity from)
    {
        var activity = (Activity)Activator.CreateInstance(type);
        activities.Add(activity);
        activity.Create(null);
        activity.Start();
        activity.Resume();
        if (from != null && from.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
            Finish(from);
    }

    /// <summary>
    /// Every finish runs Pause, Stop and Destroy, even for an activity the home command already
    /// paused and stopped, where Android would only destroy it.
    /// </summary>
    internal void Finish(Activity activity)
    {
        if (activity.IsFinishing)
            return;
        activity.IsFinishing = true;
        activity.Pause();
        activity.Stop();
        activity.Destroy();
        activities.Remove(activity);
    }

    Activity Top => activities.LastOrDefault();

    internal void Load(Application app)
    {
        application = app;
        if (coldPush != null)
            Post(() => OneSignal.Current.NotificationOpened(coldPush));
    }

    internal void Opened(string uri)
    {
        lock (OpenedUris) OpenedUris.Add(uri);
    }

    internal void Quit() => quit = true;

    public bool HasQuit => quit;

    // ---------------------------------------------------------------- what is shown

    static IEnumerable<Page> Chain(Page page)
    {
        if (page == null)
            yield break;
        yield return page;
        var inner = page is FlyoutPage flyout ? Chain(flyout.Flyout).Concat(Chain(flyout.Detail))
            : page is IPageContainer<Page> container ? Chain(container.CurrentPage)
            : Enumerable.Empty<Page>();
        foreach (var child in inner)
            yield return child;
    }

    Page Root
    {
        get
        {
            var main = application?.MainPage;
            var modal = main?.Navigation.ModalStack.LastOrDefault();
            return modal ?? main;
        }
    }

    /// <summary>
    /// As a renderer does on Android: the shown pages get the platform, their renderers and their
    /// Appearing; the pages no longer shown get Disappearing.
    /// </summary>
    void ShowChanges()
    {
        for (var pass = 0; pass < 10; pass++)
        {
            var shown = Chain(Root).ToList();
            var gone = appeared.Where(p => !shown.Contains(p)).ToList();
            var fresh = shown.Where(p => !appeared.Contains(p)).ToList();
            if (gone.Count == 0 && fresh.Count == 0)
                return;
            appeared = shown;
            foreach (var navigation in shown.OfType<NavigationPage>().Where(n => !hooked.TryGetValue(n, out _)))
            {
                // As on Android, the pages swap while the navigation happens, before it completes.
                hooked.Add(navigation, navigation);
                navigation.Pushed += (s, e) =>
                {
                    Interlocked.Increment(ref pushes);
                    ShowChanges();
                };
                navigation.Popped += (s, e) => ShowChanges();
                navigation.PoppedToRoot += (s, e) => ShowChanges();
            }
            foreach (var page in gone)
                page.SendDisappearing();
            foreach (var page in shown)
            {
                page.IsPlatformEnabled = true;
                if (RendererOf(page) is TabbedRenderer tabbed && fresh.Contains(page))
                    tabbed.OnWindowFocusChanged(true);
            }
            foreach (var page in fresh)
                page.SendAppearing();
        }
    }

    IVisualElementRenderer RendererOf(VisualElement element)
    {
        if (renderers.TryGetValue(element, out var renderer))
            return renderer;
        var type = Registrar.Registered.GetHandlerTypeForObject(element);
        if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type))
            return null;
        renderer = (IVisualElementRenderer)Activator.CreateInstance(type);
        renderers.Add(element, renderer);
        renderer.SetElement(element);
        return renderer;
    }

    /// <summary>The screen as text; its numbers are what the commands name.</summary>
    public string Screen()
    {
        string text = null;
        Invoke(() => text = Draw());
        return text;
    }

    string Draw()
    {
        numbered.Clear();
        var screen = new StringBuilder();
        var root = Root;
        if (quit || root == null || Top == null || background)
            return "(home screen)";
        var shown = Chain(root).ToList();
        var flyout = shown.OfType<FlyoutPage>().FirstOrDefault();
        var navigation = shown.OfType<NavigationPage>().LastOrDefault();
        var leaf = flyout != null && flyout.IsPresented ? flyout.Flyout : shown.Last();
        var title = flyout != null && flyout.IsPresented ? "menu" : navigation?.CurrentPage?.Title;
        if (string.IsNullOrEmpty(title))
            title = leaf.Title;
        screen.AppendLine("== " + title);

        var tabbed = flyout != null && flyout.IsPresented ? null : TabbedPage(shown);
        var tabLayout = Top?.Views.Values.OfType<Android.Support.Design.Widget.TabLayout>().FirstOrDefault();
        if (tabbed != null && tabLayout != null)
            screen.AppendLine("tabs: " + string.Join("  ", tabLayout.Tabs.Select((t, i) =>
                $"[{i}]{(i == tabLayout.SelectedTabPosition ? "*" : "")} {(t.Icon != 0 ? Android.Content.Res.Resources.System.GetResourceName(t.Icon) : t.Text)}")));

        var pages = flyout == null ? shown : flyout.IsPresented ? Chain(flyout.Flyout) : new Page[] { flyout }.Concat(Chain(flyout.Detail));
        foreach (var item in pages.SelectMany(p => p.ToolbarItems))
            screen.AppendLine($"{Number(item)} toolbar: {item.Text}");

        if (leaf is ContentPage content)
            Describe(content.Content, screen, 0);

        foreach (var alert in alerts)
            screen.AppendLine($"alert: {alert.Title} | {alert.Message} | buttons: {string.Join(" / ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}");
        foreach (var sheet in sheets)
            screen.AppendLine($"choices: {sheet.Title} | {string.Join(" / ", sheet.Buttons.Concat(new[] { sheet.Cancel, sheet.Destruction }).Where(b => b != null))}");
        lock (OpenedUris)
            foreach (var uri in OpenedUris)
                screen.AppendLine("opened: " + uri);
        OpenedUris.Clear();
        lock (Errors)
            foreach (var error in Errors)
                screen.AppendLine("! error: " + error.Split('\n')[0] + " " + error.Split('\n').FirstOrDefault(l => l.Contains(" at NORRERA.") || l.Contains(" at Garledor."))?.Trim());
        return screen.ToString().TrimEnd();
    }

    int Number(object element)
    {
        numbered.Add(element);
        return numbered.Count;
    }

    static bool Tappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    void Describe(View view, StringBuilder screen, int depth)
    {
        if (view == null || !view.IsVisible)
            return;
        view.IsPlatformEnabled = true;
        var indent = new string(' ', depth * 2);
        var tap = Tappable(view) ? " [tap]" : "";
        switch (view)
        {
            case Label l:
                var text = Text(l);
                if (!string.IsNullOrEmpty(text) || tap != "")
                    screen.AppendLine($"{indent}{Number(view)} label: {text}{tap}");
                return;
            case Button b:
                screen.AppendLine($"{indent}{Number(view)} button: {b.Text}{(b.IsEnabled ? "" : " (disabled)")}");
                return;
            case SearchBar s:
                screen.AppendLine($"{indent}{Number(view)} search \"{s.Placeholder}\": {s.Text}");
                return;
            case Entry e:
                screen.AppendLine($"{indent}{Number(view)} entry \"{e.Placeholder}\": {(e.IsPassword ? new string('*', e.Text?.Length ?? 0) : e.Text)}");
                return;
            case Editor e:
                screen.AppendLine($"{indent}{Number(view)} editor \"{e.Placeholder}\": {e.Text}");
                return;
            case Image i:
                if (tap != "" || i.Source != null)
                    screen.AppendLine($"{indent}{Number(view)} image: {Source(i.Source)}{tap}");
                return;
            case Switch s:
                screen.AppendLine($"{indent}{Number(view)} switch: {(s.IsToggled ? "on" : "off")}{(s.IsEnabled ? "" : " (disabled)")}");
                return;
            case Picker p:
                RendererOf(p);
                screen.AppendLine($"{indent}{Number(view)} picker: {string.Join(" | ", p.Items.Select((item, n) => n == p.SelectedIndex ? $"*{item}" : item))}{tap}");
                return;
            case DatePicker d:
                screen.AppendLine($"{indent}{Number(view)} date: {d.Date:yyyy-MM-dd}");
                return;
            case WebView w:
                screen.AppendLine($"{indent}{Number(view)} web: {(w.Source is UrlWebViewSource u ? u.Url : w.Source is HtmlWebViewSource h ? Flat(h.Html) : "")}");
                return;
            case ActivityIndicator a:
                if (a.IsRunning)
                    screen.AppendLine($"{indent}(loading)");
                return;
            case ListView list:
                DescribeList(list, screen, depth);
                return;
        }
        var children = Children(view);
        if (tap != "")
        {
            var texts = Texts(view).ToList();
            screen.AppendLine($"{indent}{Number(view)} [tap] {string.Join(" | ", texts)}");
            foreach (var inner in Descendants(view).Where(v => v.IsVisible && (v is Button || v is InputView || v is Picker || v is DatePicker || v is Switch || Tappable(v))))
                Describe(inner, screen, depth + 1);
            return;
        }
        foreach (var child in children)
            Describe(child, screen, depth);
    }

    void DescribeList(ListView list, StringBuilder screen, int depth)
    {
        var indent = new string(' ', depth * 2);
        var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
        screen.AppendLine($"{indent}{Number(list)} list: {items.Count} rows{(list.IsRefreshing ? " (refreshing)" : "")}");
        if (list.Header is View header)
            Describe(header, screen, depth + 1);
        for (var i = 0; i < items.Count; i++)
        {
            var cell = items[i];
            if (cell is ViewCell viewCell)
            {
                viewCell.View.IsPlatformEnabled = true;
                screen.AppendLine($"{indent}  row {i}: {string.Join(" | ", Texts(viewCell.View))}");
                foreach (var inner in Descendants(viewCell.View).Where(v => v.IsVisible && (v is Button || v is InputView || Tappable(v))))
                    Describe(inner, screen, depth + 2);
            }
            else if (cell is TextCell textCell)
                screen.AppendLine($"{indent}  row {i}: {textCell.Text} | {textCell.Detail}");
        }
    }

    /// <summary>The views a view holds directly.</summary>
    static View[] Children(View view) => view is ContentView c ? new[] { c.Content }
        : view is ScrollView sv ? new[] { sv.Content }
        : view is Layout<View> layout ? layout.Children.ToArray()
        : new View[0];

    static IEnumerable<View> Descendants(View view)
    {
        foreach (var child in Children(view).Where(v => v != null))
        {
            yield return child;
            foreach (var inner in Descendants(child))
                yield return inner;
        }
    }

    /// <summary>
    /// A label's text with its colour, and the background its renderer draws (a custom label).
    /// </summary>
    string Text(Label label)
    {
        var text = Flat(label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text);
        if (string.IsNullOrEmpty(text))
            return text;
        if (Colored(label.TextColor))
            text += $" ({Hex(label.TextColor)})";
        if (RendererOf(label) is VisualElementRenderer<Label> renderer)
        {
            var canvas = new Android.Graphics.Canvas();
            renderer.Draw(canvas);
            foreach (var color in canvas.Drawn.Where(c => c.R != c.G || c.G != c.B))
                text += $" [#{color.R:X2}{color.G:X2}{color.B:X2}]";
        }
        return text;
    }

    IEnumerable<string> Texts(View view)
    {
        foreach (var v in new[] { view }.Concat(Descendants(view)).Where(v => v.IsVisible))
        {
            if (v is Label l)
            {
                var text = Text(l);
                if (!string.IsNullOrEmpty(text))
                    yield return text;
            }
            else if (v is Image i && i.Source != null)
                yield return $"({Source(i.Source)})";
            else if (v is BoxView b && b.BackgroundColor != Color.Default && b.HeightRequest != 1)
                yield return $"[{Hex(b.BackgroundColor)}]";
        }
    }

    /// <summary>A colour that tells something: not the default, and not white, grey or black.</summary>
    static bool Colored(Color color) => color != Color.Default && !(color.R == color.G && color.G == color.B);

    static string Hex(Color color) => $"#{(int)(color.R * 255):X2}{(int)(color.G * 255):X2}{(int)(color.B * 255):X2}";

    static string Flat(string text) => text?.Replace("\r", "").Replace("\n", " / ");

    static string Source(ImageSource source) => source is FileImageSource f ? f.File : source is UriImageSource u ? u.Uri?.ToString() : source?.ToString();

    // ---------------------------------------------------------------- commands

    public const string Commands =
        "tap N | type N TEXT | search N TEXT | pick N INDEX | date N yyyy-MM-dd | toggle N | row N I | more N | refresh N | " +
        "menu | tab I | back | answer BUTTON | offline | online | push TYPE ID IDCUENTA TITLE [ACTION] | home | resume | wait SECONDS | quit";

    /// <summary>Runs one command, waits until the app is idle and returns the screen.</summary>
    public string Do(string command)
    {
        var parts = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return Screen();
        var name = parts[0];
        var target = parts.Length > 1 && int.TryParse(parts[1], out var n) ? n : -1;
        var rest = parts.Length > 2 ? parts[2] : null;
        var before = Screen();
        try
        {
            switch (name)
            {
                case "tap": Invoke(() => Tap(Element(target))); break;
                case "type": Invoke(() => Type((InputView)Element(target), rest)); break;
                case "search": Invoke(() => { var bar = (SearchBar)Element(target); bar.Text = rest; bar.OnSearchButtonPressed(); }); break;
                case "pick": Invoke(() => ((Picker)Element(target)).SelectedIndex = int.Parse(rest)); break;
                case "date": Invoke(() => ((DatePicker)Element(target)).Date = DateTime.ParseExact(rest, "yyyy-MM-dd", CultureInfo.InvariantCulture)); break;
                case "toggle": Invoke(() => { var s = (Switch)Element(target); s.IsToggled = !s.IsToggled; }); break;
                case "row": Invoke(() => Row((ListView)Element(target), int.Parse(rest))); break;
                case "more": Invoke(() => More((ListView)Element(target))); break;
                case "refresh": Invoke(() => ((ListView)Element(target)).BeginRefresh()); break;
                case "menu": Invoke(() => { var f = Chain(Root).OfType<FlyoutPage>().First(); f.IsPresented = !f.IsPresented; }); break;
                case "tab": Invoke(() => Tab(int.Parse(parts[1]))); break;
                case "back": Invoke(Back); break;
                case "answer": Invoke(() => Answer(command.Trim().Substring(7))); break;
                case "offline": Invoke(() => CrossConnectivity.Current.SetConnected(false)); break;
                case "online": Invoke(() => CrossConnectivity.Current.SetConnected(true)); break;
                case "push": Push(command.Trim().Substring(5)); break;
                case "home": Invoke(() => { Top.Pause(); Top.Stop(); background = true; }); break;
                case "resume": Invoke(Resume); break;
                // Sleeps only the calling thread, so the UI loop, timers and requests keep running
                // meanwhile, as time passing on the device.
                case "wait": Thread.Sleep((int)(double.Parse(parts[1], CultureInfo.InvariantCulture) * 1000)); break;
                case "quit": Invoke(() => { foreach (var activity in activities.ToList()) Finish(activity); quit = true; }); break;
                default: return "unknown command; commands: " + Commands;
            }
        }
        catch (Exception e)
        {
            return $"cannot {command}: {(e.InnerException ?? e).Message}\n{before}";
        }
        WaitIdle();
        return Screen();
    }

    object Element(int number)
    {
        if (number < 1 || number > numbered.Count)
            throw new ArgumentException($"no element {number} on the screen");
        return numbered[number - 1];
    }

    void Tap(object element)
    {
        switch (element)
        {
            case ToolbarItem item:
                ((IMenuItemController)item).Activate();
                return;
            case Button button:
                button.SendClicked();
                return;
            case View view:
                for (var v = view; v != null; v = v.Parent as View)
                {
                    var gesture = v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (gesture != null)
                    {
                        gesture.SendTapped(v);
                        return;
                    }
                }
                if (view is Picker || view is DatePicker)
                {
                    // A picker or date picker only gets IsFocused set and no dialog opens, so the
                    // pick and date commands set the value directly.
                    view.SetValue(VisualElement.IsFocusedPropertyKey, true);
                    return;
                }
                break;
        }
        throw new ArgumentException("nothing to tap there");
    }

    static void Type(InputView input, string text)
    {
        // The whole text arrives in one assignment, so the app sees one text change rather than
        // one per key as on a real keyboard. An Entry then gets Completed, as if Enter had been
        // pressed.
        input.SetValue(VisualElement.IsFocusedPropertyKey, true);
        input.Text = text;
        if (input is Entry entry)
            entry.SendCompleted();
    }

    static void Row(ListView list, int index)
    {
        var cell = ((ITemplatedItemsView<Cell>)list).TemplatedItems[index];
        list.NotifyRowTapped(index, cell);
    }

    /// <summary>
    /// Acts as if the list were scrolled to its end: only the last row gets ItemAppearing, and an
    /// empty list gets none.
    /// </summary>
    static void More(ListView list)
    {
        var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
        if (items.Count > 0)
            list.SendCellAppearing(items[items.Count - 1]);
    }

    /// <summary>
    /// The tab page shown, or under the pages pushed over it: its tabs stay in the action bar.
    /// </summary>
    static TabbedPage TabbedPage(List<Page> shown) =>
        shown.OfType<TabbedPage>().LastOrDefault() ?? shown.OfType<NavigationPage>().LastOrDefault()?.Navigation.NavigationStack.OfType<TabbedPage>().LastOrDefault();

    void Tab(int index)
    {
        var tabbed = TabbedPage(Chain(Root).ToList());
        if (tabbed.CurrentPage == tabbed.Children[index])
            Top.ActionBar.GetTabAt(index).Reselect();
        else
            tabbed.CurrentPage = tabbed.Children[index];
    }

    /// <summary>Back to the app: its activity again, or the launcher's when it was closed.</summary>
    void Resume()
    {
        if (Top == null)
        {
            // With no activity left, resuming is a cold start of the launcher activity, as tapping
            // the app's icon would be.
            StartActivity(launcher, null);
            return;
        }
        if (!background)
            return;
        background = false;
        Top.Restart();
        Top.Start();
        Top.Resume();
    }

    void Back()
    {
        var flyout = Chain(Root).OfType<FlyoutPage>().FirstOrDefault();
        // The activity's own back handling is bypassed. The menu closes first, then a modal page
        // pops without its task being awaited, and the top activity is finished only when the page
        // does not handle back.
        if (flyout != null && flyout.IsPresented)
            flyout.IsPresented = false;
        else if (application.MainPage.Navigation.ModalStack.Count > 0)
            application.MainPage.Navigation.PopModalAsync();
        else if (!Root.SendBackButtonPressed())
            Finish(Top);
    }

    void Answer(string button)
    {
        var alert = alerts.LastOrDefault(a => a.Accept == button || a.Cancel == button);
        if (alert != null)
        {
            alerts.Remove(alert);
            alert.SetResult(alert.Accept == button);
        }
        else
        {
            var sheet = sheets.Last(s => s.Buttons.Contains(button) || s.Cancel == button || s.Destruction == button);
            sheets.Remove(sheet);
            sheet.SetResult(button);
        }
        // After a dialog closes, the renderer of each shown tab page gets
        // OnWindowFocusChanged(true), as Android tells a window when a dialog over it goes away.
        foreach (var page in appeared)
            if (RendererOf(page) is TabbedRenderer tabbed)
                tabbed.OnWindowFocusChanged(true);
    }

    /// <summary>
    /// A push notification opened: TYPE ID IDCUENTA "TITLE" [ACTION]. The app may open its page
    /// after a delay of its own, so the phone waits for a page to open, a few seconds at most.
    /// </summary>
    void Push(string arguments)
    {
        var result = Notification(arguments);
        var before = Volatile.Read(ref pushes);
        Invoke(() =>
        {
            OneSignal.Current.NotificationOpened(result);
            Resume();
        });
        WaitForPage(before);
    }

    /// <summary>Waits for the app to open a page, a few seconds at most, then for it to be idle.</summary>
    void WaitForPage(int pushedBefore)
    {
        var watch = Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < 5000 && Volatile.Read(ref pushes) == pushedBefore)
            Thread.Sleep(50);
        WaitIdle();
    }

    /// <summary>The app is started by opening this push notification (a cold start).</summary>
    public void OpenedFrom(string arguments) => coldPush = Notification(arguments);

    static OSNotificationOpenedResult Notification(string arguments)
    {
        var quoted = arguments.Split('"');
        var words = quoted[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var title = quoted.Length > 1 ? quoted[1] : words.ElementAtOrDefault(3);
        var action = quoted.Length > 2 ? quoted[2].Trim() : words.ElementAtOrDefault(4);
        var result = new OSNotificationOpenedResult();
        result.action.actionID = string.IsNullOrEmpty(action) ? null : action;
        result.notification.payload.title = title;
        result.notification.payload.additionalData["type"] = words[0];
        result.notification.payload.additionalData["id"] = words[1];
        result.notification.payload.additionalData["idCuenta"] = words[2];
        result.notification.payload.additionalData["title"] = title;
        return result;
    }

    /// <summary>Reads commands, one a line, and prints the screen after each.</summary>
    public void Run(TextReader input, TextWriter output)
    {
        output.WriteLine(Screen());
        string line;
        while (!quit && (line = input.ReadLine()) != null)
        {
            output.WriteLine("> " + line);
            output.WriteLine(Do(line));
        }
    }

    public void Dispose()
    {
        if (!quit)
            Do("quit");
        MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
        MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        httpSubscription.Dispose();
        queue.CompleteAdding();
    }
}
