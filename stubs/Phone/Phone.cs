// The stand-in phone: sets up Xamarin.Forms' platform services, runs the app on its UI thread,
// prints the screen as text after each command and passes the user's commands on to the app.
using System.Globalization;
using System.Reflection;
using ObteRio;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace StandIn;

public sealed class Phone
{
    /// <summary>How long a command may keep the app busy before the screen is printed anyway.</summary>
    public static TimeSpan CommandLimit { get; set; } = TimeSpan.FromSeconds(15);

    public const string SettingsFileName = "obterio.settings.json";

    const string Commands = "type N text, tap N, pick N choice, date N yyyy-MM-dd, tab N, back, answer CHOICE, quit";

    readonly TextWriter _out;
    readonly UiThread _ui;
    readonly ScreenPrinter _printer = new();
    readonly List<Alert> _alerts = new();
    readonly List<Exception> _crashes = new();
    List<Page> _shown = new();
    List<object> _targets = new();
    TaskCompletionSource<FileResult?>? _pick;
    PickOptions? _pickOptions;
    bool _quit;

    Phone(TextWriter output, string workFolder)
    {
        _out = TextWriter.Synchronized(output);
        WorkFolder = Path.GetFullPath(workFolder);
        Directory.CreateDirectory(WorkFolder);
        _ui = new UiThread(ShowPages, Crash, () => _alerts.Count > 0 || _pick != null);
        _ui.Invoke(SetUpPlatform);
    }

    /// <summary>Sets up the platform, starts the app createApp makes and prints its first screen.</summary>
    /// <param name="output">Receives the screens and what the device does (URLs opened, files shared, ...).</param>
    /// <param name="workFolder">Holds the settings file and the shared/ folder.</param>
    public static Phone Start(Func<Application> createApp, TextWriter output, string workFolder)
    {
        var phone = new Phone(output, workFolder);
        phone.Restart(createApp);
        return phone;
    }

    public string WorkFolder { get; }

    /// <summary>The last screen printed; the numbers of commands refer to it.</summary>
    public string Screen { get; private set; } = "";

    /// <summary>The error the last command printed, null when it was carried out.</summary>
    public string? LastError { get; private set; }

    /// <summary>Answers the app's file picks when set; else a pick waits for a path as the next input line.</summary>
    public Func<PickOptions, Task<FileResult?>>? FilePick { get; set; }

    /// <summary>Exceptions the app did not catch (the phone prints them and carries on).</summary>
    public IReadOnlyList<Exception> Crashes { get { lock (_crashes) return _crashes.ToList(); } }

    public bool Stopped { get; private set; }

    /// <summary>The page on top (under any popup): the last of the modal, navigation and tab stacks.</summary>
    public Page? TopPage => _ui.Invoke(() => Chain().LastOrDefault());

    public Page? TopPopup => _ui.Invoke(() => (Page?)PopupNavigation.Instance.PopupStack.LastOrDefault());

    /// <summary>The alert or action sheet on top, if the app waits for an answer.</summary>
    public Alert? PendingAlert => _ui.Invoke(() => _alerts.LastOrDefault());

    /// <summary>
    /// Ends the running app (it goes to sleep, which saves its settings), then starts the one createApp
    /// makes, as after a restart of the phone, and returns its first screen.
    /// </summary>
    public string Restart(Func<Application> createApp)
    {
        _ui.Invoke(() =>
        {
            CloseApp();
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, null);
            Subscribe();
            _ui.NewContext();
            UiThread.Create(createApp).SendStart();
        });
        return Show();
    }

    /// <summary>Runs one command, waits until the app is idle and returns the new screen.</summary>
    public string Run(string command)
    {
        LastError = null;
        _ui.Invoke(() => Execute(command.Trim()));
        if (_quit)
        {
            Stop();
            return Screen;
        }
        return Show();
    }

    /// <summary>Ends the app (it goes to sleep, which saves its settings) and the phone.</summary>
    public void Stop()
    {
        if (Stopped)
            return;
        _ui.Invoke(CloseApp);
        _ui.Stop();
        Stopped = true;
    }

    internal void Note(string line) => _out.WriteLine(line);

    internal void Quit()
    {
        _quit = true;
        Note("The app quit.");
    }

    void SetUpPlatform()
    {
        Device.PlatformServices = new PlatformServices(this, _ui);
        Device.Info = new PhoneInfo();
        Device.SetIdiom(TargetIdiom.Phone);
        Device.SetFlags(Array.Empty<string>());
        DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
        DependencyService.RegisterSingleton<IDeserializer>(new SettingsFile(Path.Combine(WorkFolder, SettingsFileName), Note));
        DependencyService.RegisterSingleton<IShareable>(new ShareFolder(this));
        Xamarin.Essentials.FilePicker.Picker = PickFile;
        Browser.Opener = uri =>
        {
            Note("Opening: " + uri);
            return Task.CompletedTask;
        };
    }

    /// <summary>What the platform head listens to: alerts, action sheets and the orientation requests.</summary>
    void Subscribe()
    {
        MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, args) => _alerts.Add(new Alert(args)));
        MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (_, args) => _alerts.Add(new Alert(args)));
        MessagingCenter.Subscribe<IdCardExpandView>(this, "SetLandscapeModeOn", _ => Note("Orientation: landscape"));
        MessagingCenter.Subscribe<IdCardExpandView>(this, "SetLandscapeModeOff", _ => Note("Orientation: portrait"));
    }

    void CloseApp()
    {
        if (Application.Current is not { } app)
            return;
        while (PopupNavigation.Instance.PopupStack.Count > 0)
            PopupNavigation.Instance.PopAsync();
        foreach (Page page in Enumerable.Reverse(_shown))
            page.SendDisappearing();
        _shown = new List<Page>();
        app.SendSleep();
        _alerts.Clear();
        (_pick, _pickOptions) = (null, null);
        _targets = new List<object>();
    }

    Task<FileResult?> PickFile(PickOptions options)
    {
        if (FilePick != null)
            return FilePick(options);
        _pickOptions = options;
        _pick = new TaskCompletionSource<FileResult?>();
        return _pick.Task;
    }

    string Show()
    {
        if (!_ui.WaitIdle(CommandLimit))
            Note($"(the app is still busy after {CommandLimit.TotalSeconds:0} s)");
        Screen = _ui.Invoke(() =>
        {
            var (text, targets) = _printer.Print(Chain(), PopupNavigation.Instance.PopupStack.LastOrDefault(), Footer());
            _targets = targets;
            return text;
        });
        _out.WriteLine();
        _out.Write(Screen);
        return Screen;
    }

    string? Footer()
    {
        if (_alerts.Count > 0)
            return _alerts[^1].ToString();
        if (_pick != null)
            return $"--- File pick: {_pickOptions?.PickerTitle} ---\nFile to pick (path, empty to cancel):\n";
        return null;
    }

    /// <summary>The pages shown, from the main page (or the top modal page) down to the page on top.</summary>
    static List<Page> Chain()
    {
        var chain = new List<Page>();
        Page? page = Application.Current?.MainPage;
        for (page = page?.Navigation.ModalStack.LastOrDefault() ?? page; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
            chain.Add(page);
        return chain;
    }

    /// <summary>
    /// Runs whenever the UI queue runs dry, as a platform's renderers would react: every page in
    /// the app counts as shown on the platform (so its alerts go out), and the pages that came on top
    /// appear while those that left disappear.
    /// </summary>
    void ShowPages()
    {
        for (int round = 0; round < 10 && Application.Current is { } app; round++)
        {
            var roots = new List<Page>();
            if (app.MainPage != null)
                roots.Add(app.MainPage);
            roots.AddRange(app.MainPage?.Navigation.ModalStack ?? Array.Empty<Page>());
            roots.AddRange(PopupNavigation.Instance.PopupStack);
            foreach (Page page in roots.SelectMany(AllPages).ToList())
                page.IsPlatformEnabled = true;

            var chain = Chain();
            int same = 0;
            while (same < chain.Count && same < _shown.Count && chain[same] == _shown[same])
                same++;
            if (same == chain.Count && same == _shown.Count)
                return;
            var gone = _shown.Skip(same).Reverse().ToList();
            _shown = chain;
            foreach (Page page in gone)
                page.SendDisappearing();
            foreach (Page page in chain.Skip(same))
                page.SendAppearing();
        }
    }

    static IEnumerable<Page> AllPages(Page page) =>
        new[] { page }.Concat(((IElementController)page).LogicalChildren.OfType<Page>().SelectMany(AllPages));

    void Crash(Exception e)
    {
        lock (_crashes)
            _crashes.Add(e);
        Note("App error: " + e);
    }

    void Fail(string message)
    {
        LastError = message;
        Note(message);
    }

    void Execute(string line)
    {
        try
        {
            if (_pick != null && line != "quit")
            {
                AnswerPick(line);
                return;
            }
            string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            string verb = words.Length > 0 ? words[0].ToLowerInvariant() : "";
            string rest = words.Length > 1 ? line[(line.IndexOf(' ') + 1)..].Trim() : "";
            if (verb is "" or "quit")
                _quit = verb == "quit"; // an empty line prints the screen again
            else if (_alerts.Count > 0 && verb != "answer")
                Fail("An alert is waiting: answer it first.");
            else if (verb == "answer")
                Answer(rest);
            else if (verb == "back")
                Back();
            else if (verb is "type" or "tap" or "pick" or "date" or "tab")
            {
                if (words.Length < 2 || !int.TryParse(words[1], out int n) || n < 1 || n > _targets.Count)
                    Fail($"{verb}: no [{(words.Length > 1 ? words[1] : "")}] on the screen.");
                else
                    Act(verb, n, _targets[n - 1], words.Length > 2 ? words[2] : "");
            }
            else
                Fail($"Unknown command: {verb} (commands: {Commands})");
        }
        catch (Exception e)
        {
            Crash(e);
        }
    }

    void Act(string verb, int n, object target, string argument)
    {
        switch (verb, target)
        {
            case (_, VisualElement { IsEnabled: false }) or (_, MenuItem { IsEnabled: false }):
                Fail($"[{n}] is disabled.");
                break;
            case ("type", InputView input):
                input.Text = argument;
                break;
            case ("pick", Picker picker):
                int index = picker.Items.IndexOf(argument);
                if (index < 0)
                    index = picker.Items.ToList().FindIndex(item => string.Equals(item, argument, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                    Fail($"[{n}] has no choice \"{argument}\".");
                else
                    picker.SelectedIndex = index;
                break;
            case ("date", DatePicker date):
                if (DateTime.TryParseExact(argument, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime day))
                    date.Date = day;
                else
                    Fail($"date: \"{argument}\" is not a yyyy-MM-dd date.");
                break;
            case ("tab" or "tap", Tab tab):
                tab.Owner.CurrentPage = tab.Page;
                break;
            case ("tap", _):
                Tap(n, target);
                break;
            default:
                Fail($"{verb}: [{n}] ({(target is Tab ? "a tab" : target.GetType().Name)}) is not something to {verb}.");
                break;
        }
    }

    void Tap(int n, object target)
    {
        switch (target)
        {
            case Button button:
                button.SendClicked();
                break;
            case ImageButton button:
                button.SendClicked();
                break;
            case Switch toggle:
                toggle.IsToggled = !toggle.IsToggled;
                break;
            case CheckBox box:
                box.IsChecked = !box.IsChecked;
                break;
            case ToolbarItem item:
                ((IMenuItemController)item).Activate();
                break;
            case Row row:
                Select(row);
                break;
            case View view when ScreenPrinter.Taps(view).Any():
                var taps = ScreenPrinter.Taps(view).ToList();
                int fewest = taps.Min(tap => tap.NumberOfTapsRequired);
                foreach (TapGestureRecognizer tap in taps.Where(tap => tap.NumberOfTapsRequired == fewest))
                    tap.SendTapped(view);
                break;
            default:
                Fail($"tap: [{n}] is a {target.GetType().Name}: use type, pick or date.");
                break;
        }
    }

    static void Select(Row row)
    {
        switch (row.List)
        {
            case ListView list:
                list.NotifyRowTapped(row.Index, row.Cell);
                break;
            case CarouselView carousel:
                carousel.Position = row.Index;
                carousel.CurrentItem = row.Item;
                break;
            case SelectableItemsView { SelectionMode: SelectionMode.Multiple } list:
                if (!list.SelectedItems.Remove(row.Item))
                    list.SelectedItems.Add(row.Item);
                break;
            case SelectableItemsView list:
                list.SelectedItem = row.Item;
                break;
        }
    }

    /// <summary>The back button: closes the top popup, else the page handles it (a navigation page pops, a modal page closes).</summary>
    void Back()
    {
        if (PopupNavigation.Instance.PopupStack.Count > 0)
            PopupNavigation.Instance.PopAsync();
        else if (Chain().FirstOrDefault() is not { } root || !root.SendBackButtonPressed())
            Fail("back: nothing to go back to.");
    }

    void Answer(string choice)
    {
        if (_alerts.Count == 0)
        {
            Fail("answer: no alert is waiting.");
            return;
        }
        Alert alert = _alerts[^1];
        _alerts.Remove(alert);
        if (!alert.Answer(choice))
        {
            _alerts.Add(alert);
            Fail($"answer: \"{choice}\" is not one of {string.Join(" | ", alert.Choices)}.");
        }
    }

    void AnswerPick(string line)
    {
        string path = line.Trim().Length == 0 ? "" : Path.Combine(WorkFolder, line.Trim());
        if (path.Length > 0 && !File.Exists(path))
        {
            Fail("No such file: " + path);
            return;
        }
        var pick = _pick!;
        (_pick, _pickOptions) = (null, null);
        pick.SetResult(path.Length == 0 ? null : new FileResult(path));
    }
}

/// <summary>An alert or action sheet the app waits on.</summary>
public sealed class Alert
{
    readonly AlertArguments? _alert;
    readonly ActionSheetArguments? _sheet;

    internal Alert(AlertArguments alert)
    {
        (_alert, Title, Message) = (alert, alert.Title, alert.Message);
        Choices = new[] { alert.Accept, alert.Cancel }.OfType<string>().ToList();
    }

    internal Alert(ActionSheetArguments sheet)
    {
        (_sheet, Title) = (sheet, sheet.Title);
        Choices = (sheet.Buttons ?? Array.Empty<string>()).Append(sheet.Destruction).Append(sheet.Cancel).OfType<string>().ToList();
    }

    public bool IsActionSheet => _sheet != null;

    public string? Title { get; }

    public string? Message { get; }

    /// <summary>The buttons' texts, as <c>answer</c> takes them.</summary>
    public IReadOnlyList<string> Choices { get; }

    internal bool Answer(string choice)
    {
        string? match = Choices.FirstOrDefault(c => c == choice)
            ?? Choices.FirstOrDefault(c => string.Equals(c, choice, StringComparison.OrdinalIgnoreCase));
        if (match == null)
            return false;
        if (_sheet != null)
            _sheet.SetResult(match);
        else
            _alert!.SetResult(match == _alert.Accept);
        return true;
    }

    public override string ToString() =>
        $"--- {(IsActionSheet ? "Action sheet" : "Alert")}: {Title} ---\n" +
        (string.IsNullOrEmpty(Message) ? "" : Message + "\n") +
        $"Choices: {string.Join(" | ", Choices)}\n";
}
