// Stand-in for Android.Widget of Mono.Android: the widgets that the app's layouts name, lists with
// their adapters, and toasts.
using System;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget;

public class FrameLayout : ViewGroup
{
    public FrameLayout(Context context) : base(context) { }

    public FrameLayout(Context context, IAttributeSet attrs) : base(context) { }

    public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context) { }

    public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context) { }
}

public class LinearLayout : ViewGroup
{
    public LinearLayout(Context context) : base(context) { }
}

public class TextView : View
{
    public TextView(Context context) : base(context) { }

    public string Text { get; set; }
}

public class Button : TextView
{
    public Button(Context context) : base(context) { }
}

public class ImageView : View
{
    public ImageView(Context context) : base(context) { }
}

public class AdapterView : ViewGroup
{
    private BaseAdapter _adapter;

    public AdapterView(Context context) : base(context) { }

    public BaseAdapter Adapter
    {
        get => _adapter;
        set
        {
            _adapter = value;
            // A null adapter throws here, though Android's lists accept null.
            _adapter.Changed = Refresh;
            Refresh();
        }
    }

    public event EventHandler<ItemClickEventArgs> ItemClick;
    public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

    public void PerformItemClick(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs { Position = position, View = Children[position] });

    public void PerformItemLongClick(int position) => ItemLongClick?.Invoke(this, new ItemLongClickEventArgs { Position = position, View = Children[position] });

    private void Refresh()
    {
        RemoveAllViews();
        for (var position = 0; position < _adapter.Count; position++)
        {
            // Every item's view is built at once with a null convertView, so none is ever
            // recycled; a real list builds only the rows on screen and hands old rows back for
            // reuse.
            AddView(_adapter.GetView(position, null, this));
        }
    }

    public class ItemClickEventArgs : EventArgs
    {
        public int Position { get; init; }
        public View View { get; init; }
    }

    public class ItemLongClickEventArgs : ItemClickEventArgs
    {
    }
}

public class ListView : AdapterView
{
    public ListView(Context context) : base(context) { }
}

public class GridView : AdapterView
{
    public GridView(Context context) : base(context) { }
}

public abstract class BaseAdapter
{
    internal Action Changed;

    public abstract int Count { get; }

    public abstract View GetView(int position, View convertView, ViewGroup parent);

    public void NotifyDataSetChanged() => Changed?.Invoke();
}

public enum ToastLength
{
    Short = 0
}

public class Toast
{
    private string _text;

    public static Toast MakeText(Context context, string text, ToastLength duration) => new() { _text = text };

    public void Show() => Device.Show("toast: " + _text);
}
