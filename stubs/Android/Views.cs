// Stand-in for Android.Views of Mono.Android: views and menus built from the app's layout and menu
// XML, and the user's clicks on them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace Android.Views;

public class View
{
    public View(Context context) => Context = context;

    public Context Context { get; }
    public int Id { get; set; }
    public ViewStates Visibility { get; set; }
    public int MeasuredWidth { get; private set; }
    public int MeasuredHeight { get; private set; }

    public event EventHandler Click;

    public bool PerformClick()
    {
        Click?.Invoke(this, EventArgs.Empty);
        return Click != null;
    }

    public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

    protected internal virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));

    protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
    {
        MeasuredWidth = measuredWidth;
        MeasuredHeight = measuredHeight;
    }

    /// <summary>
    /// The colour is dropped here, while Android paints it as the view's background.
    /// </summary>
    public void SetBackgroundColor(Color color) { }

    public T FindViewById<T>(int id) where T : View => (T)Find(id);

    internal virtual View Find(int id) => Id == id ? this : null;

    public static class MeasureSpec
    {
        public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;

        public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
    }
}

public class ViewGroup : View
{
    internal readonly List<View> Children = new();

    public ViewGroup(Context context) : base(context) { }

    public void AddView(View child) => Children.Add(child);

    public void RemoveAllViews() => Children.Clear();

    internal override View Find(int id) => base.Find(id) ?? Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
}

public enum ViewStates
{
    Visible = 0,
    Invisible = 4,
    Gone = 8
}

public enum MeasureSpecMode
{
    Exactly = 1073741824
}

public enum GravityFlags
{
    Start = 8388611
}

public enum WindowFeatures
{
    NoTitle = 1
}

public enum WindowManagerFlags
{
    Fullscreen = 1024
}

public class Window
{
    public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { }
}

public interface IMenu
{
    void Clear();

    IMenuItem Add(int groupId, int itemId, int order, string title);

    bool PerformIdentifierAction(int id, int flags);
}

public interface IMenuItem
{
    int ItemId { get; }

    string TitleFormatted { get; }
}

internal record MenuItem(int ItemId, string TitleFormatted) : IMenuItem;

internal class Menu : List<IMenuItem>, IMenu
{
    private readonly Action<IMenuItem> _selected;

    public Menu(Action<IMenuItem> selected) => _selected = selected;

    public IMenuItem Add(int groupId, int itemId, int order, string title)
    {
        var item = new MenuItem(itemId, title);
        Add(item);
        return item;
    }

    public bool PerformIdentifierAction(int id, int flags)
    {
        // An id that no item has makes First throw InvalidOperationException here, where Android's
        // PerformIdentifierAction returns false; the flags are ignored.
        _selected(this.First(i => i.ItemId == id));
        return true;
    }

    public override string ToString() => string.Join(" | ", this.Select(i => i.TitleFormatted));
}

public class MenuInflater
{
    public void Inflate(int menuRes, IMenu menu)
    {
        // Only item elements directly under the root are read, with their id and title; group
        // elements and nested menus, which Android's MenuInflater also inflates, are skipped.
        foreach (var item in Device.Resources.Xml("menu", menuRes).Elements("item"))
        {
            menu.Add(0, Device.Resources.Id(LayoutInflater.Attribute(item, "id")), 0, Device.Resources.Text(LayoutInflater.Attribute(item, "title")));
        }
    }
}

public class LayoutInflater
{
    private readonly Context _context;

    public LayoutInflater(Context context) => _context = context;

    public View Inflate(int resource, ViewGroup root, bool attachToRoot)
    {
        var view = Create(Device.Resources.Xml("layout", resource));
        if (attachToRoot)
        {
            root.AddView(view);
        }
        return view;
    }

    internal static string Attribute(XElement element, string name) => (string)element.Attribute(XName.Get(name, "http://schemas.android.com/apk/res/android"));

    private View Create(XElement element)
    {
        var name = string.Join(".", element.Name.LocalName.Split('.').Select(s => char.ToUpper(s[0]) + s[1..]));
        // A tag that matches no loaded type makes First throw InvalidOperationException here,
        // where Android's inflater throws InflateException.
        var type = AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => new[] { name, "Android.Widget." + name, "Android.Webkit." + name }.Select(a.GetType))
            .First(t => t != null);
        var view = (View)Activator.CreateInstance(type, _context);
        if (Attribute(element, "id") is { } id)
        {
            view.Id = Device.Resources.Id(id);
        }
        if (Attribute(element, "text") is { } text && view is Widget.TextView textView)
        {
            textView.Text = Device.Resources.Text(text);
        }
        if (Attribute(element, "visibility") is { } visibility)
        {
            view.Visibility = Enum.Parse<ViewStates>(visibility, true);
        }
        foreach (var child in element.Elements())
        {
            ((ViewGroup)view).AddView(Create(child));
        }
        return view;
    }
}
