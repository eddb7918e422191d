// Stand-in for the Android device and its user: the main thread's loop, the activity stack, the
// user's input, the screen, and the device's storage, network and media store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Android.App;

/// <summary>The main thread's loop, with a clock of its own for delayed posts; it counts the async void operations that start on it.</summary>
public class MainLooper : SynchronizationContext
{
    private readonly List<(long Due, Action Work)> _queue = new();
    private long _now;
    private int _operations;

    public override void Post(SendOrPostCallback d, object state) => Post(() => d(state), 0);

    public void Post(Action work, long delayMillis)
    {
        lock (_queue)
        {
            _queue.Add((_now + delayMillis, work));
            Monitor.PulseAll(_queue);
        }
    }

    public override void OperationStarted() => Interlocked.Increment(ref _operations);

    public override void OperationCompleted()
    {
        lock (_queue)
        {
            _operations--;
            Monitor.PulseAll(_queue);
        }
    }

    /// <summary>Moves the clock on, then runs what is due, in order, until nothing is due and no operation is pending.</summary>
    public void Run(long advanceMillis = 0)
    {
        var previous = Current;
        SetSynchronizationContext(this);
        _now += advanceMillis;
        try
        {
            while (true)
            {
                (long Due, Action Work) next;
                lock (_queue)
                {
                    next = _queue.Where(x => x.Due <= _now).OrderBy(x => x.Due).FirstOrDefault();
                    if (next.Work == null && _operations == 0)
                    {
                        return;
                    }
                    if (next.Work == null && !Monitor.Wait(_queue, 30000))
                    {
                        throw new TimeoutException("The app did not settle.");
                    }
                    _queue.Remove(next);
                }
                next.Work?.Invoke();
            }
        }
        finally
        {
            SetSynchronizationContext(previous);
        }
    }
}

/// <summary>The device and its user: it starts activities, takes the user's input and prints one line for what the user sees or hears.</summary>
public static class Device
{
    public static MainLooper Looper { get; private set; } = new();
    public static readonly List<Activity> Activities = new();
    public static readonly List<Dialog> Dialogs = new();
    public static readonly List<Intent> Intents = new();
    public static readonly List<string> Output = new();
    public static readonly Dictionary<string, ContentValues> MediaStore = new();
    public static readonly Dictionary<Media.RingtoneType, Net.Uri> DefaultSounds = new();
    public static string Storage = System.Environment.GetEnvironmentVariable("NORDETO_DEVICE_DIR") ?? Path.Combine(Path.GetTempPath(), "nordeto-device");
    public static bool NetworkAvailable = true;
    public static bool ExitOnKill;
    public static PopupMenu Popup;
    internal static Resources Resources;

    /// <summary>Each line shown, for a user who reacts to it.</summary>
    public static event Action<string> Shown;

    public static Activity Top => Activities.LastOrDefault();

    public static void Reset()
    {
        Looper = new MainLooper();
        Activities.Clear();
        Dialogs.Clear();
        Intents.Clear();
        Output.Clear();
        MediaStore.Clear();
        DefaultSounds.Clear();
        Xamarin.InAppBilling.InAppBillingServiceConnection.Purchases.Clear();
        Storage = Directory.CreateTempSubdirectory("nordeto-device").FullName;
        NetworkAvailable = true;
        Popup = null;
        Shown = null;
    }

    /// <summary>Starts the activity as the launcher does, or as Android does for a link.</summary>
    public static Activity Launch(Type activity, string link = null)
    {
        var intent = new Intent(Application.Context, activity) { Action = link == null ? "android.intent.action.MAIN" : Intent.ActionView };
        if (link != null)
        {
            intent.SetData(Net.Uri.Parse(link));
        }
        Input(() => Start(intent));
        return Top;
    }

    /// <summary>The user's input runs on the main loop, which then settles.</summary>
    public static void Input(Action input)
    {
        Looper.Post(input, 0);
        Looper.Run();
    }

    public static void Wait(long millis) => Looper.Run(millis);

    public static void Show(string line)
    {
        Output.Add(line);
        Console.WriteLine(line);
        Shown?.Invoke(line);
    }

    internal static void Start(Intent intent)
    {
        if (intent.Component == null)
        {
            Intents.Add(intent);
            Show("intent: " + intent);
            return;
        }
        Resources ??= new Resources(intent.Component.Assembly);
        Looper.Post(() =>
        {
            if (Top?.GetType() == intent.Component && intent.Component.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == LaunchMode.SingleTop)
            {
                Top.OnNewIntent(intent);
                return;
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            Activities.Add(activity);
            Show("activity: " + intent.Component.Name);
            activity.OnCreate(null);
            var menu = new Menu(item => activity.OnOptionsItemSelected(item));
            activity.OptionsMenu = activity.OnCreateOptionsMenu(menu) ? menu : null;
        }, 0);
    }

    public static IEnumerable<string> Screen()
    {
        var subtitle = (Top as AppCompatActivity)?.SupportActionBar?.Subtitle;
        return Top == null ? [] : Describe(Top.Content).Prepend($"[{Top.GetType().Name}] {subtitle}").Concat(Dialogs.Select(d => "dialog: " + d));
    }

    private static IEnumerable<string> Describe(View view)
    {
        var text = view switch
        {
            TextView t => t.Text,
            NavigationView n => "menu: " + n.Menu,
            TabLayout t => "tabs: " + t,
            WebView w => "page: " + w.Url,
            _ => null
        };
        IEnumerable<string> lines = string.IsNullOrEmpty(text) ? [] : [text];
        return view.Visibility != ViewStates.Visible ? [] : view is ViewGroup g ? lines.Concat(g.Children.SelectMany(Describe)) : lines;
    }
}
