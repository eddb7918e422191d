// Stand-in for Android.App of Mono.Android: activities, dialogs, notifications and the attributes
// that describe activities.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App;

public class Activity : Context
{
    public Intent Intent { get; set; }
    public Window Window { get; } = new();
    public MenuInflater MenuInflater => new();
    public LayoutInflater LayoutInflater => new(this);
    public IMenu OptionsMenu { get; internal set; }
    internal View Content;

    protected internal virtual void OnCreate(Bundle savedInstanceState) { }

    protected internal virtual void OnNewIntent(Intent intent) { }

    protected internal virtual void OnDestroy() { }

    protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

    public virtual bool OnCreateOptionsMenu(IMenu menu) => false;

    public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

    public virtual void OnBackPressed() => Finish();

    public void SetContentView(int layoutResID) => Content = LayoutInflater.Inflate(layoutResID, null, false);

    public T FindViewById<T>(int id) where T : View => Content?.FindViewById<T>(id);

    /// <summary>
    /// Always true and without effect in this stub; Android throws if it is called after content
    /// has been set.
    /// </summary>
    public bool RequestWindowFeature(WindowFeatures featureId) => true;

    public void Finish()
    {
        Device.Activities.Remove(this);
        Device.Show("closed: " + GetType().Name);
        OnDestroy();
    }
}

public static class Application
{
    public static Context Context { get; } = new();
}

public enum Result
{
    Canceled = 0,
    Ok = -1
}

public class Dialog : IDialogInterface
{
    private IDialogInterfaceOnCancelListener _onCancelListener;

    /// <summary>
    /// The flag is ignored here; in Android, a dialog set as not cancelable does not close on the
    /// back key.
    /// </summary>
    public void SetCancelable(bool flag) { }

    public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => _onCancelListener = listener;

    public void Show()
    {
        Device.Dialogs.Add(this);
        Device.Show("dialog: " + this);
    }

    public void Dismiss() => Device.Dialogs.Remove(this);

    public void Cancel()
    {
        Dismiss();
        _onCancelListener?.OnCancel(this);
    }
}

public class AlertDialog : Dialog
{
    private readonly Dictionary<DialogButtonType, Button> _buttons = new();
    private string _title;
    private string _message;

    public void SetMessage(string message) => _message = message;

    /// <summary>
    /// A button that was never set throws KeyNotFoundException in this stub, unlike Android, which
    /// returns null.
    /// </summary>
    public Button GetButton(DialogButtonType whichButton) => _buttons[whichButton];

    public override string ToString() => string.Join(" ", new[] { _title, _message }.Concat(_buttons.Values.Select(b => $"[{b.Text}]")).Where(s => s != null));

    public class Builder
    {
        private readonly Context _context;
        private readonly AlertDialog _dialog = new();

        public Builder(Context context) => _context = context;

        public Builder(Context context, int themeResId) : this(context) { }

        public Builder SetIcon(int iconId) => this;

        public Builder SetTitle(string title)
        {
            _dialog._title = title;
            return this;
        }

        public Builder SetTitle(int titleId) => SetTitle(_context.Resources.GetString(titleId));

        public Builder SetMessage(string message)
        {
            _dialog._message = message;
            return this;
        }

        public Builder SetMessage(int messageId) => SetMessage(_context.Resources.GetString(messageId));

        public Builder SetPositiveButton(string text, EventHandler handler) => SetButton(DialogButtonType.Positive, text, handler);

        public Builder SetPositiveButton(int textId, EventHandler handler) => SetPositiveButton(_context.Resources.GetString(textId), handler);

        public Builder SetNeutralButton(int textId, EventHandler handler) => SetButton(DialogButtonType.Neutral, _context.Resources.GetString(textId), handler);

        public Builder SetNegativeButton(int textId, EventHandler handler) => SetButton(DialogButtonType.Negative, _context.Resources.GetString(textId), handler);

        private Builder SetButton(DialogButtonType which, string text, EventHandler handler)
        {
            var button = new Button(_context) { Text = text };
            button.Click += (sender, e) =>
            {
                _dialog.Dismiss();
                // A null handler throws here on click, while Android accepts a null listener and
                // only dismisses the dialog.
                handler(_dialog, e);
            };
            _dialog._buttons[which] = button;
            return this;
        }

        public AlertDialog Show()
        {
            _dialog.Show();
            return _dialog;
        }
    }
}

public class ProgressDialog : AlertDialog
{
    public ProgressDialog(Context context) { }
}

public class Notification
{
    internal string Text;

    public override string ToString() => Text;
}

public class NotificationManager
{
    public void Notify(int id, Notification notification) => Device.Show($"notification {id}: {notification}");

    public void Cancel(int id) => Device.Show($"notification {id} cancelled");
}

[AttributeUsage(AttributeTargets.Class)]
public class ActivityAttribute : Attribute
{
    public string Label;
    public bool MainLauncher;
    public string Icon;
    public Content.PM.LaunchMode LaunchMode;
    public Content.PM.ScreenOrientation ScreenOrientation;
    public Type ParentActivity;
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class IntentFilterAttribute : Attribute
{
    public IntentFilterAttribute(string[] actions) { }

    public string[] Categories;
    public string DataScheme;
    public string DataHost;
    public string DataPathPrefix;
}
