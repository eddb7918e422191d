// Stand-in for the rest of Mono.Android that the app uses: contexts, intents, resources,
// preferences, the network state, storage, the media store, sound, logging and the web view.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.App;

namespace Android.Content
{
    public class Context
    {
        public const string NotificationService = "notification";
        public const string ConnectivityService = "connectivity";

        public Res.Resources Resources => Device.Resources;
        public Context ApplicationContext => Application.Context;
        public ContentResolver ContentResolver => new();
        public Java.IO.File CacheDir => new(Directory.CreateDirectory(Path.Combine(Device.Storage, "cache")).FullName);

        /// <summary>
        /// Any name other than the notification service gives a ConnectivityManager in this stub;
        /// Android returns null for an unknown name.
        /// </summary>
        public object GetSystemService(string name) => name == NotificationService ? new NotificationManager() : new Net.ConnectivityManager();

        public void StartActivity(Intent intent) => Device.Start(intent);
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        private string _type;

        public Intent(string action) => Action = action;

        public Intent(Context packageContext, Type type) => Component = type;

        public string Action { get; set; }
        public Type Component { get; }
        public string DataString { get; private set; }
        public OS.Bundle Extras { get; } = new();

        public Intent PutExtra(string name, object value)
        {
            Extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => Extras.GetString(name);

        public Intent SetData(Net.Uri data)
        {
            DataString = data.ToString();
            return this;
        }

        public Intent SetType(string type)
        {
            _type = type;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title) => new Intent("android.intent.action.CHOOSER").PutExtra("android.intent.extra.INTENT", target).PutExtra("android.intent.extra.TITLE", title);

        public override string ToString() => string.Join(" ", new[] { Action, _type, DataString }.Where(s => s != null).Concat(Extras.Select(e => $"{e.Key}=({e.Value})")));
    }

    public interface IDialogInterface
    {
    }

    public interface IDialogInterfaceOnCancelListener
    {
        void OnCancel(IDialogInterface dialog);
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3
    }

    public class ContentValues : Dictionary<string, object>
    {
        public void Put(string key, object value) => this[key] = value;
    }

    public class ContentResolver
    {
        private static int _lastId;

        public int Delete(Net.Uri url, string where, string[] selectionArgs)
        {
            // Only the column before the first '=' and the first selection argument are used here,
            // where Android runs the where clause as SQL. A stored row lacking that column throws
            // in this stub.
            var column = where.Split('=')[0];
            return Device.MediaStore.Where(row => Equals(row.Value[column], selectionArgs[0])).ToList().Count(row => Device.MediaStore.Remove(row.Key));
        }

        public Net.Uri Insert(Net.Uri url, ContentValues values)
        {
            var uri = Net.Uri.Parse($"{url}/{++_lastId}");
            Device.MediaStore[uri.ToString()] = values;
            return uri;
        }
    }

    public class SharedPreferences
    {
        private readonly Dictionary<string, long> _values;
        private readonly string _path = Path.Combine(Directory.CreateDirectory(Device.Storage).FullName, "preferences");

        internal SharedPreferences() => _values = File.Exists(_path) ? File.ReadAllLines(_path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => long.Parse(p[1])) : new();

        public long GetLong(string key, long defValue) => _values.GetValueOrDefault(key, defValue);

        /// <summary>
        /// Edit returns this same object, so PutLong changes the values at once and Apply only
        /// writes them out; in Android, an editor's changes show only after apply or commit.
        /// </summary>
        public SharedPreferences Edit() => this;

        public SharedPreferences PutLong(string key, long value)
        {
            _values[key] = value;
            return this;
        }

        public void Apply() => File.WriteAllLines(_path, _values.Select(v => $"{v.Key}={v.Value}"));
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        SingleTop = 1
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        private readonly Type _resource;
        private readonly Dictionary<string, string> _strings;

        internal Resources(Assembly app)
        {
            _resource = app.GetTypes().First(t => t.Name == "Resource" && !t.IsNested);
            _strings = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "values", "strings.xml")).Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value.Trim('"').Replace("\\'", "'"));
        }

        public string GetString(int id) => _strings[Name(id)];

        internal int Id(string reference)
        {
            var parts = reference.TrimStart('@', '+').Split('/');
            return (int)_resource.GetNestedType(char.ToUpper(parts[0][0]) + parts[0][1..]).GetField(parts[1]).GetValue(null);
        }

        internal string Text(string value) => value.StartsWith("@string/") ? GetString(Id(value)) : value;

        internal XElement Xml(string folder, int id) => XElement.Load(Path.Combine(AppContext.BaseDirectory, "Resources", folder, Name(id) + ".xml"));

        private string Name(int id) => _resource.GetNestedTypes().SelectMany(t => t.GetFields()).First(f => (int)f.GetValue(null) == id).Name;
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        /// <summary>
        /// Each call builds a new instance that reads the file again, where Android hands back one
        /// shared instance.
        /// </summary>
        public static Content.SharedPreferences GetDefaultSharedPreferences(Content.Context context) => new();
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string _text;

        private Uri(string text) => _text = text;

        public static Uri Parse(string uriString) => new(uriString);

        public override string ToString() => _text;
    }

    public class ConnectivityManager
    {
        public NetworkInfo ActiveNetworkInfo => Device.NetworkAvailable ? new NetworkInfo() : null;
    }

    public class NetworkInfo
    {
        /// <summary>
        /// Always true in this stub; Android reports the network's actual connection state.
        /// </summary>
        public bool IsConnected => true;
    }
}

namespace Android.OS
{
    public class Bundle : Dictionary<string, object>
    {
        public void PutString(string key, string value) => this[key] = value;

        public string GetString(string key) => TryGetValue(key, out var value) ? value as string : null;
    }

    public class Handler
    {
        public bool PostDelayed(Action action, long delayMillis)
        {
            Device.Looper.Post(action, delayMillis);
            return true;
        }
    }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;

        public static void KillProcess(int pid)
        {
            Device.Activities.Clear();
            Device.Show("process killed");
            // The process exits only when ExitOnKill is set; Android always kills the process.
            if (Device.ExitOnKill)
            {
                System.Environment.Exit(0);
            }
        }
    }

    public static class Environment
    {
        public const string DirectoryMusic = "Music";
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryRingtones = "Ringtones";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new(Path.Combine(Device.Storage, type));
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public static class MediaColumns
        {
            public const string Data = "_data";
            public const string Title = "title";
            public const string MimeType = "mime_type";
        }

        public static class Audio
        {
            public static class Media
            {
                /// <summary>
                /// The path is ignored here; Android picks the internal or external content URI by
                /// the path.
                /// </summary>
                public static Net.Uri GetContentUriForPath(string path) => Net.Uri.Parse("content://media/external/audio/media");

                public static class InterfaceConsts
                {
                    public const string IsRingtone = "is_ringtone";
                    public const string IsNotification = "is_notification";
                    public const string IsAlarm = "is_alarm";
                    public const string IsMusic = "is_music";
                }
            }
        }
    }
}

namespace Android.Media
{
    public class MediaPlayer
    {
        private string _path;
        private byte[] _data;

        public void Reset() => _data = null;

        public void SetDataSource(string path)
        {
            _path = path;
            _data = File.ReadAllBytes(path);
        }

        public void Prepare()
        {
            // Only data whose bytes 8 to 11 read WAVE pass in this stub; Android also prepares
            // other formats, such as MP3.
            if (_data == null || _data.Length < 12 || Encoding.ASCII.GetString(_data, 8, 4) != "WAVE")
            {
                throw new IOException("Prepare failed.: status=0x1");
            }
        }

        public void Start() => Device.Show($"playing: {_path} ({_data.Length} bytes)");
    }

    public enum RingtoneType
    {
        Ringtone = 1,
        Notification = 2,
        Alarm = 4
    }

    public static class RingtoneManager
    {
        public static void SetActualDefaultRingtoneUri(Content.Context context, RingtoneType type, Net.Uri ringtoneUri)
        {
            Device.DefaultSounds[type] = ringtoneUri;
            Device.Show($"default {type}: {ringtoneUri}");
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            Console.Error.WriteLine($"{tag}: {msg}");
            return 0;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Graphics
{
    public readonly record struct Color(int R, int G, int B);
}

namespace Java.IO
{
    public record File(string AbsolutePath);
}

namespace Android.Webkit
{
    public class WebView : Views.View
    {
        public WebView(Content.Context context) : base(context) { }

        public WebSettings Settings { get; } = new();
        public string Url { get; private set; }

        public void SetWebChromeClient(WebChromeClient client) { }

        public void LoadUrl(string url)
        {
            Url = url;
            Device.Show("page loaded: " + url);
        }
    }

    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; }
    }

    public class WebChromeClient
    {
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 0x0102002c;
        }

        public static class Animation
        {
            public const int FadeIn = 0x010a0000;
            public const int FadeOut = 0x010a0001;
        }
    }
}
