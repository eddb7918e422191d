/*
 * Starts the API server once for the whole test assembly and resets the device before each test.
 * The server binds a free loopback port, and its base URL goes into the NORDETO_API_URL
 * environment variable. The helpers read and write the default shared preferences, search the
 * device output, and drive menus, dialogs and shared intents through Device.Input. PlayCount reads
 * a per-item play counter back from the server. Tests run one at a time because they all share one
 * server and one device.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.Preferences;
using Android.Views;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NordeTo.Droid.Tests;

/// <summary>Starts the API stand-in once for all tests, and gives each test a new device.</summary>
public abstract class AppTest
{
    /// <summary>
    /// Id of the group that the detail and link tests open; FirstClassico is the item whose play
    /// count they check.
    /// </summary>
    protected const string Classici = "df9e2d38-da17-4280-a659-34833fcdd90e";
    protected static readonly Guid FirstClassico = Guid.Parse("503ad6ff-5e7e-4bd9-b672-4371597fa355");
    private static string _api;

    /// <summary>
    /// Runs once, when the test assembly loads and before any test constructor, so every test talks
    /// to the same server.
    /// </summary>
    [ModuleInitializer]
    internal static void StartApi()
    {
        // Port 0 lets the OS choose a free port; the real address is read from Urls only after
        // StartAsync has completed.
        var api = VoiceBoardApi.ApiServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
        api.StartAsync().Wait();
        _api = api.Urls.First() + "/v1/Public/";
        Environment.SetEnvironmentVariable("NORDETO_API_URL", _api);
    }

    protected AppTest()
    {
        // xUnit builds a new instance for every test, so each test starts on a freshly reset
        // device.
        Device.Reset();
    }

    /// <summary>
    /// A key that has never been written reads as 0.
    /// </summary>
    protected static long Preference(string key) => PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetLong(key, 0);

    /// <summary>
    /// Apply updates the in-memory preferences at once, so a Preference call right after it sees
    /// the new value.
    /// </summary>
    protected static void SetPreference(string key, long value) => PreferenceManager.GetDefaultSharedPreferences(Application.Context).PutLong(key, value).Apply();

    protected static bool Saw(string text) => Device.Output.Any(line => line.Contains(text));

    protected static string Text(int id) => Application.Context.Resources.GetString(id);

    protected static void Tap(IMenu menu, int itemId) => Device.Input(() => menu.PerformIdentifierAction(itemId, 0));

    /// <summary>
    /// Acts on the dialog shown most recently, which must be an AlertDialog.
    /// </summary>
    protected static void Press(DialogButtonType button) => Device.Input(() => ((AlertDialog)Device.Dialogs.Last()).GetButton(button).PerformClick());

    /// <summary>
    /// A chooser carries the intent being shared under this extra.
    /// </summary>
    protected static Intent Shared(Intent chooser) => (Intent)chooser.Extras["android.intent.extra.INTENT"];

    /// <summary>A file of the API stand-in's data, such as clips/4.wav.</summary>
    protected static byte[] Source(string path) => File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, path));

    /// <summary>
    /// Blocks on the result and parses the response body as an integer.
    /// </summary>
    protected static int PlayCount(Guid itemId) => int.Parse(new HttpClient().GetStringAsync($"{_api}Items/{itemId}/Count").Result);
}
