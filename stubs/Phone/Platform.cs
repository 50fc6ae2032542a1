// Xamarin.Forms' platform side on the stand-in phone: the services a platform head (here, the
// Android one) registers before the app starts, and the device services the app asks for.
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using ObteRio;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace StandIn;

sealed class PlatformServices(Phone phone, UiThread ui) : IPlatformServices
{
    static readonly HttpClient Http = new();

    public bool IsInvokeRequired => !ui.IsCurrent;

    public string RuntimePlatform => Device.Android;

    /// <summary>
    /// Always Light in this stub, whereas Xamarin.Forms on Android reports whether the device is
    /// set to light or dark.
    /// </summary>
    public OSAppTheme RequestedTheme => OSAppTheme.Light;

    public void BeginInvokeOnMainThread(Action action) => ui.Post(action);

    public Ticker CreateTicker() => new NoAnimations();

    public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

    public string GetHash(string input) => GetMD5Hash(input);

    public string GetMD5Hash(string input) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(input)));

    // Android's sizes.
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Medium => 17,
        NamedSize.Large => 22,
        NamedSize.Body or NamedSize.Subtitle => 16,
        NamedSize.Caption => 12,
        NamedSize.Title => 24,
        NamedSize.Header => 96,
        _ => 14,
    };

    public Color GetNamedColor(string name) => Color.Default;

    /// <summary>
    /// Every view measures 100 by 20 here, whatever the view and the constraints; on Android the
    /// native control measures itself.
    /// </summary>
    public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
        new(new Size(100, 20));

    public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
        Http.GetStreamAsync(uri, cancellationToken);

    public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore(Path.Combine(phone.WorkFolder, "isolated"));

    /// <summary>
    /// Only writes the URI to the output, where Android would start an activity to open it.
    /// </summary>
    public void OpenUriAction(Uri uri) => phone.Note("Opening: " + uri);

    public void QuitApplication() => phone.Quit();

    public void StartTimer(TimeSpan interval, Func<bool> callback) =>
        Task.Delay(interval).ContinueWith(_ => ui.Post(() =>
        {
            if (callback())
                StartTimer(interval, callback);
        }));
}

/// <summary>The screen shows no animation: every animation jumps to its end.</summary>
sealed class NoAnimations : Ticker
{
    /// <summary>
    /// With no system timer and empty timer methods, no frame ever ticks, unlike Android's ticker,
    /// which steps on the display's frames.
    /// </summary>
    public override bool SystemEnabled => false;

    protected override void EnableTimer() { }

    protected override void DisableTimer() { }
}

/// <summary>
/// Fixed sizes of one 1080 by 1920 screen at scale 3, where Android reads them from the device's
/// display.
/// </summary>
sealed class PhoneInfo : DeviceInfo
{
    public override Size PixelScreenSize => new(1080, 1920);

    public override Size ScaledScreenSize => new(360, 640);

    public override double ScalingFactor => 3;
}

/// <summary>The platform's own styles, which XAML can name through Device.Styles.</summary>
sealed class SystemResources : ISystemResourcesProvider
{
    public IResourceDictionary GetSystemResources()
    {
        var resources = new ResourceDictionary();
        // Each named style here is an empty Label style, while Android's styles set text size and
        // color from the device theme.
        foreach (string key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
            Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
            resources[key] = new Style(typeof(Label));
        return resources;
    }
}

/// <summary>
/// Application.Properties on disk: a JSON object of "Type:value" strings, so each value comes back
/// with the type it was saved with.
/// </summary>
sealed class SettingsFile(string path, Action<string> note) : IDeserializer
{
    public Task<IDictionary<string, object?>> DeserializePropertiesAsync()
    {
        var values = new Dictionary<string, object?>();
        if (File.Exists(path))
            foreach (var (key, text) in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))!)
                values[key] = Decode(text);
        return Task.FromResult<IDictionary<string, object?>>(values);
    }

    public Task SerializePropertiesAsync(IDictionary<string, object?> properties)
    {
        var saved = new SortedDictionary<string, string>();
        foreach (var (key, value) in properties)
        {
            if (Encode(value) is string text)
                saved[key] = text;
            else
                note($"Settings: {key} is not saved ({value!.GetType().Name} is not a simple value)");
        }
        File.WriteAllText(path, JsonSerializer.Serialize(saved, new JsonSerializerOptions { WriteIndented = true }));
        return Task.CompletedTask;
    }

    static string? Encode(object? value) => value switch
    {
        null => "Empty:",
        DateTime date => "DateTime:" + date.ToString("o"),
        IConvertible simple => simple.GetTypeCode() + ":" + simple.ToString(CultureInfo.InvariantCulture),
        _ => null,
    };

    static object? Decode(string text)
    {
        int colon = text.IndexOf(':');
        string value = text[(colon + 1)..];
        return Enum.Parse<TypeCode>(text[..colon]) switch
        {
            TypeCode.Empty => null,
            TypeCode.DateTime => DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
            TypeCode code => Convert.ChangeType(value, code, CultureInfo.InvariantCulture),
        };
    }
}

/// <summary>The share sheet: the shared file lands in shared/ of the working folder.</summary>
sealed class ShareFolder(Phone phone) : IShareable
{
    public void OpenShareIntent(Stream data, string filename, string mimetype) => Save(data, filename, mimetype);

    public void OpenShareFile(Stream data, string _filename, string _mimetype, int positionIpadShare) =>
        Save(data, _filename, _mimetype);

    void Save(Stream data, string name, string type)
    {
        string folder = Path.Combine(phone.WorkFolder, "shared");
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, Path.GetFileName(name));
        using (FileStream file = File.Create(path))
            data.CopyTo(file);
        phone.Note($"Shared: {name} ({type}, {new FileInfo(path).Length} bytes)");
    }
}

/// <summary>The app's private storage, a folder.</summary>
sealed class FolderStore(string root) : IIsolatedStorageFile
{
    public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

    public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

    public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

    public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) =>
        Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

    public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
        OpenFileAsync(path, mode, access, FileShare.Read);

    public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
        Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));

    string Full(string path)
    {
        Directory.CreateDirectory(root);
        return Path.Combine(root, path);
    }
}
