// Stand-in for the analytics service, which can't be had here: each event is written with Log.
using Android.Util;

namespace NordeTo.Droid.Services
{
    /// <summary>The app's analytics: one instance that reports the app's events.</summary>
    public class GAService
    {
        private static readonly GAService Instance = new GAService();

        public static GAService GetGASInstance()
        {
            return Instance;
        }

        public void Track_App_Event(string category, string action)
        {
            Log.Debug("DEBUG", string.Format("Event {0}: {1}", category, action));
        }
    }
}
