// Plain stand-in of Xamarin's Mono.Android (see README): Android.Widget (views, adapter views, adapters).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.Animations;

namespace Android.Widget;

public enum Orientation { Horizontal = 0, Vertical = 1 }

public class TextView : View
{
    public TextView(Context context) : base(context) { }
    public string Text { get; set; }
    public Typeface Typeface { get; set; }
    public int CurrentTextColor { get; private set; } = Color.Black.ToArgb();
    public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();
}

public class ImageView : View
{
    public enum ScaleType { FitCenter }
    public ImageView(Context context) : base(context) { }
    public Drawable Drawable { get; private set; }
    /// <summary>
    /// The scale type is ignored here; Android applies it when drawing.
    /// </summary>
    public void SetScaleType(ScaleType scaleType) { }
    public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
    public void SetImageBitmap(Bitmap bm) => Drawable = new BitmapDrawable(bm);
    public void SetImageResource(int resId) => Drawable = resId == 0 ? null : new Drawable { ResourceId = resId };
}

public class ProgressBar : View { public ProgressBar(Context context) : base(context) { } }

public class FrameLayout : ViewGroup
{
    public new class LayoutParams : ViewGroup.LayoutParams { public LayoutParams(int width, int height) : base(width, height) { } }
    public FrameLayout(Context context) : base(context) { }
    internal override ViewGroup.LayoutParams Params(int width, int height) => new LayoutParams(width, height);
}

public class LinearLayout : ViewGroup
{
    public new class LayoutParams : ViewGroup.LayoutParams { public LayoutParams(int width, int height) : base(width, height) { } }
    public LinearLayout(Context context) : base(context) { }
    public Orientation Orientation { get; set; }
    internal override ViewGroup.LayoutParams Params(int width, int height) => new LayoutParams(width, height);
    internal override int Flow => Orientation == Orientation.Vertical ? 2 : 1;
}

public class RelativeLayout : ViewGroup
{
    public new class LayoutParams : ViewGroup.LayoutParams { public LayoutParams(int width, int height) : base(width, height) { } }
    public RelativeLayout(Context context) : base(context) { }
    internal override ViewGroup.LayoutParams Params(int width, int height) => new LayoutParams(width, height);
    internal override int Flow => 1;
}

// Shows only its displayed child.
public class ViewAnimator : FrameLayout
{
    int displayed;
    public ViewAnimator(Context context) : base(context) { }
    /// <summary>
    /// Both animations are only stored; ShowNext switches at once without playing them, unlike
    /// Android.
    /// </summary>
    public Animation InAnimation { get; set; }
    public Animation OutAnimation { get; set; }
    public int DisplayedChild { get => displayed; set => displayed = value >= ChildCount ? 0 : value < 0 ? Math.Max(0, ChildCount - 1) : value; }
    public View CurrentView => GetChildAt(displayed);
    public void ShowNext() => DisplayedChild = displayed + 1;
    internal override IEnumerable<View> Shown => base.Shown.Where(c => c == CurrentView);
}

public class ViewFlipper : ViewAnimator { public ViewFlipper(Context context) : base(context) { } }

public class ViewSwitcher : ViewAnimator
{
    public interface IViewFactory { View MakeView(); }
    public ViewSwitcher(Context context) : base(context) { }
    public View NextView => GetChildAt(DisplayedChild == 0 ? 1 : 0);
    public void SetFactory(IViewFactory factory) { AddView(factory.MakeView()); AddView(factory.MakeView()); }
}

// Puts the image on the next view and shows it.
public class ImageSwitcher : ViewSwitcher
{
    public ImageSwitcher(Context context) : base(context) { }
    public void SetImageDrawable(Drawable drawable) { ((ImageView)NextView).SetImageDrawable(drawable); ShowNext(); }
    public void SetImageResource(int resid) { ((ImageView)NextView).SetImageResource(resid); ShowNext(); }
}

public interface IAdapter
{
    int Count { get; }
    long GetItemId(int position);
    View GetView(int position, View convertView, ViewGroup parent);
}

public interface IListAdapter : IAdapter { bool IsEnabled(int position); }
public interface ISpinnerAdapter : IAdapter { }

public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
{
    public abstract int Count { get; }
    public abstract long GetItemId(int position);
    public abstract View GetView(int position, View convertView, ViewGroup parent);
    public virtual bool IsEnabled(int position) => true;
    internal event Action DataSetChanged;
    public void NotifyDataSetChanged() => DataSetChanged?.Invoke();
}

public abstract class BaseAdapter<T> : BaseAdapter
{
    public abstract T this[int position] { get; }
}

public class ArrayAdapter<T> : BaseAdapter<T>
{
    readonly IList<T> objects;
    /// <summary>
    /// textViewResourceId is ignored: GetView makes a new plain TextView each call, where Android
    /// inflates that layout and reuses convertView.
    /// </summary>
    public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) { Context = context; this.objects = objects; }
    public Context Context { get; }
    public override int Count => objects.Count;
    public override T this[int position] => objects[position];
    public T GetItem(int position) => objects[position];
    public override long GetItemId(int position) => position;
    public override View GetView(int position, View convertView, ViewGroup parent) => new TextView(Context) { Text = objects[position]?.ToString() };
}

// On a draw pass after its adapter is set or its data changes, asks the adapter for the item views that fit (from position 0) and keeps them as children.
public abstract class AdapterView : ViewGroup
{
    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
        public AdapterView Parent { get; }
        public View View { get; }
        public int Position { get; }
        public long Id { get; }
    }

    IAdapter adapter;
    bool dataChanged;
    protected AdapterView(Context context) : base(context) { }
    public event EventHandler<ItemClickEventArgs> ItemClick;
    public int SelectedItemPosition { get; private set; } = -1;
    public virtual void SetSelection(int position) => SelectedItemPosition = position;
    // The item count the view knows of, as Android's: taken when the adapter is set and on its data-set-changed notice.
    public int Count { get; private set; }

    public IAdapter RawAdapter
    {
        get => adapter;
        set
        {
            if (adapter is BaseAdapter old) old.DataSetChanged -= DataSetChanged;
            adapter = value;
            if (value is BaseAdapter changing) changing.DataSetChanged += DataSetChanged;
            DataSetChanged();
            SelectedItemPosition = this is Gallery && value?.Count > 0 ? 0 : -1;
        }
    }

    void DataSetChanged()
    {
        dataChanged = true;
        Count = adapter?.Count ?? 0;
    }

    public bool PerformItemClick(View view, int position, long id)
    {
        ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
        return ItemClick != null;
    }

    // How many items fit, given one item's size.
    internal abstract int Capacity(int itemWidth, int itemHeight);

    protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
    {
        if (dataChanged && adapter != null)
        {
            dataChanged = false;
            RemoveAllViews();
            for (int p = 0, fit = 1; p < adapter.Count && p < fit; p++)
            {
                // convertView is always null here, so no item view is recycled as on Android.
                var v = adapter.GetView(p, null, this);
                AddView(v);
                if (p == 0) fit = Capacity(Size(v.LayoutParameters?.Width ?? LayoutParams.WrapContent, Width), Size(v.LayoutParameters?.Height ?? LayoutParams.WrapContent, Height));
            }
        }
        base.OnLayout(changed, left, top, right, bottom);
    }

    internal static int Fit(int size, int item) => Math.Max(1, (size + item - 1) / Math.Max(1, item));
}

public abstract class AbsListView : AdapterView
{
    public new class LayoutParams : ViewGroup.LayoutParams { public LayoutParams(int width, int height) : base(width, height) { } }
    protected AbsListView(Context context) : base(context) { }
    public IListAdapter Adapter { get => (IListAdapter)RawAdapter; set => RawAdapter = value; }
    internal override ViewGroup.LayoutParams Params(int width, int height) => new LayoutParams(width, height);
}

public class ListView : AbsListView
{
    public ListView(Context context) : base(context) { }
    internal override int Flow => 2;
    internal override int Capacity(int itemWidth, int itemHeight) => Fit(Height, itemHeight);
}

public class GridView : AbsListView
{
    public GridView(Context context) : base(context) { }
    internal override int Flow => 3;
    internal override int Capacity(int itemWidth, int itemHeight) => Math.Max(1, Width / Math.Max(1, itemWidth)) * Fit(Height, itemHeight);
}

public class Gallery : AdapterView
{
    public Gallery(Context context) : base(context) { }
    public ISpinnerAdapter Adapter { get => (ISpinnerAdapter)RawAdapter; set => RawAdapter = value; }
    /// <summary>
    /// Items sit in a row from position 0 and the selected one is not centred, unlike Android's
    /// Gallery.
    /// </summary>
    internal override int Flow => 1;
    internal override int Capacity(int itemWidth, int itemHeight) => Fit(Width, itemWidth);
}
