using System.Text.RegularExpressions;
using InsurerApi;
using Microsoft.AspNetCore.Builder;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObteRio.Tests
{
    /// <summary>
    /// Starts the API stand-in in-process on a free loopback port, points OBTERIO_API at it and
    /// runs the app on the stand-in phone. Tests share it, one at a time.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        public WebApplication Api { get; }
        public Phone Phone { get; }
        public string WorkFolder { get; } = Path.Combine(Path.GetTempPath(), "obterio-tests-" + Guid.NewGuid().ToString("N"));

        readonly StringWriter _output = new StringWriter();

        /// <summary>What the phone printed since the last start: screens and device lines (Opening: ..., Shared: ...).</summary>
        public string Output => _output.ToString();

        public AppFixture()
        {
            Api = Server.Start("http://127.0.0.1:0");
            Environment.SetEnvironmentVariable("OBTERIO_API", Api.Urls.First());
            Phone = Phone.Start(() => new App(), _output, WorkFolder);
        }

        /// <summary>
        /// A fresh start: the API's seed data again, no saved settings, the app started anew.
        /// </summary>
        public string Start()
        {
            Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            // The running app saves its settings as it goes to sleep: empty them first.
            Xamarin.Forms.Application.Current?.Properties.Clear();
            File.Delete(Path.Combine(WorkFolder, Phone.SettingsFileName));
            LanguageService.Instance.Change("en_US");
            _output.GetStringBuilder().Clear();
            return Restart();
        }

        /// <summary>Starts the app again, keeping its saved settings.</summary>
        public string Restart() => Phone.Restart(() => new App());

        public string Run(string command)
        {
            string screen = Phone.Run(command);
            Assert.True(Phone.LastError == null, Phone.LastError + "\n" + screen);
            return screen;
        }

        /// <summary>
        /// The number of the first item whose line holds text, else of the first item after the
        /// first line that holds it (an entry under its label).
        /// </summary>
        public int Number(string text)
        {
            Match item = Regex.Matches(Phone.Screen, @"\[(\d+)\] ([^\n|]*)").FirstOrDefault(m => m.Groups[2].Value.Contains(text));
            int label = Phone.Screen.IndexOf(text, StringComparison.Ordinal);
            item ??= label < 0 ? null : Regex.Match(Phone.Screen.Substring(label), @"\[(\d+)\]");
            Assert.True(item != null && item.Success, "no item \"" + text + "\" on\n" + Phone.Screen);
            return int.Parse(item.Groups[1].Value);
        }

        public string Tap(string text) => Run("tap " + Number(text));

        public string Type(string field, string text) => Run("type " + Number(field) + " " + text);

        public string Pick(string field, string choice) => Run("pick " + Number(field) + " " + choice);

        public string Tab(string name) => Run("tab " + Number(name));

        public string Answer(string choice) => Run("answer " + choice);

        /// <summary>A file the app shared, as text (a PDF's text is Latin-1).</summary>
        public string Shared(string name) =>
            System.Text.Encoding.Latin1.GetString(File.ReadAllBytes(Path.Combine(WorkFolder, "shared", name)));

        public string Translate(string key) => LanguageService.Instance.Translate(key);

        /// <summary>From a fresh start, signs in and passes the tour to the dashboard's menu.</summary>
        public string SignIn(string policy = "1000001", string password = "secret1")
        {
            Start();
            Type(Translate("your_policy"), policy);
            Type(Translate("your_password"), password);
            string screen = Tap(Translate("login"));
            if (Phone.PendingAlert != null)
            {
                screen = Answer(Translate("accept"));
            }
            return Tap(Translate("begin"));
        }

        public void Dispose()
        {
            Phone.Stop();
            Api.StopAsync().Wait();
            Directory.Delete(WorkFolder, true);
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
