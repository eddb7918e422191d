using Android.App;
using Android.Content;

namespace NordeTo.Droid.UI
{
    /// <summary>A progress dialog with a message, cancelable or not, whose message can change while it shows.</summary>
    public class NordeToProgressDialog : ProgressDialog
    {
        public NordeToProgressDialog(Context context, string message, bool cancelable) : base(context)
        {
            SetMessage(message);
            SetCancelable(cancelable);
        }

        public void UpdateMessage(string message)
        {
            SetMessage(message);
        }
    }
}
