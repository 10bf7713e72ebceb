// Plain stand-in of Xamarin's Mono.Android (see README): Android.Views (views, inflaters, menus, touch).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views.Animations;
using Android.Widget;

namespace Android.Views;

public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
public enum WindowFeatures { NoTitle = 1 }
public interface IViewParent { }

public class View : Java.Lang.Object
{
    public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }

    IOnTouchListener touchListener;
    public View(Context context) { Context = context; }

    public Context Context { get; }
    public int Id { get; set; } = -1;
    public IViewParent Parent { get; internal set; }
    public ViewGroup.LayoutParams LayoutParameters { get; set; }
    public ViewStates Visibility { get; set; }
    public Java.Lang.Object Tag { get; set; }
    public Animation Animation { get; private set; }
    public int Left { get; private set; }
    public int Width { get; private set; }
    public int Height { get; private set; }
    // Host side: the background set by SetBackgroundColor / SetBackgroundResource.
    public Color? BackgroundColor { get; private set; }
    public int BackgroundResource { get; private set; }
    public ViewTreeObserver ViewTreeObserver => Context.TreeObserver;

    public event EventHandler Click;
    public bool PerformClick() { Click?.Invoke(this, EventArgs.Empty); return Click != null; }

    public void SetBackgroundColor(Color color) { BackgroundColor = color; BackgroundResource = 0; }
    public void SetBackgroundResource(int resid) { BackgroundResource = resid; BackgroundColor = null; }
    /// <summary>
    /// Padding is dropped here; Android stores it and insets the content.
    /// </summary>
    public void SetPadding(int left, int top, int right, int bottom) { }
    /// <summary>
    /// Only keeps the animation; nothing is animated, unlike Android.
    /// </summary>
    public void StartAnimation(Animation animation) => Animation = animation;
    public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;
    /// <summary>
    /// Only the touch listener sees the event; Android then calls OnTouchEvent when the listener is
    /// missing or returns false.
    /// </summary>
    public bool DispatchTouchEvent(MotionEvent e) => touchListener != null && touchListener.OnTouch(this, e);

    public T FindViewById<T>(int id) where T : View => (T)Find(id);
    internal virtual View Find(int id) => Id == id ? this : null;

    // Gives the view its place; a group then places its children (host's draw pass).
    public void Layout(int l, int t, int r, int b)
    {
        Left = l; Width = r - l; Height = b - t;
        OnLayout(true, l, t, r, b);
    }

    protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
}

public class ViewGroup : View, IViewParent
{
    public class LayoutParams : Java.Lang.Object
    {
        public const int FillParent = -1, MatchParent = -1, WrapContent = -2;
        public LayoutParams(int width, int height) { Width = width; Height = height; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    internal readonly List<View> Children = new();
    public ViewGroup(Context context) : base(context) { }
    public int ChildCount => Children.Count;
    public View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;
    /// <summary>
    /// A child that already has a parent is not refused, while Android throws
    /// IllegalStateException.
    /// </summary>
    public void AddView(View child) { Children.Add(child); child.Parent = this; }
    public void RemoveAllViews() => Children.Clear();

    internal virtual LayoutParams Params(int width, int height) => new LayoutParams(width, height);
    // How children are placed: 0 on top of each other, 1 in a row, 2 in a column, 3 in rows that wrap.
    internal virtual int Flow => 0;
    internal virtual IEnumerable<View> Shown => Children.Where(c => c.Visibility != ViewStates.Gone);

    internal override View Find(int id) => base.Find(id) ?? Children.ToArray().Select(c => c.Find(id)).FirstOrDefault(v => v != null);

    // A plain size from the layout params: a number, the parent's size (match), or a fixed wrap size.
    internal static int Size(int spec, int parent) => spec >= 0 ? spec : spec == LayoutParams.MatchParent ? parent : Math.Min(100, parent);

    protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
    {
        int x = 0, y = 0;
        foreach (var c in Shown.ToArray())
        {
            int w = Size(c.LayoutParameters?.Width ?? LayoutParams.WrapContent, Width), h = Size(c.LayoutParameters?.Height ?? LayoutParams.WrapContent, Height);
            if (Flow == 3 && x > 0 && x + w > Width) { x = 0; y += h; }
            c.Layout(x, y, x + w, y + h);
            if (Flow == 1 || Flow == 3) x += w;
            else if (Flow == 2) y += h;
        }
    }
}

public sealed class Window
{
    internal Window(View decor) { DecorView = decor; }
    public View DecorView { get; }
}

public interface IWindowManager { Display DefaultDisplay { get; } }
sealed class WindowManager : IWindowManager { public Display DefaultDisplay { get; } = new Display(); }

public class Display : Java.Lang.Object
{
    public void GetMetrics(Android.Util.DisplayMetrics outMetrics)
    {
        var m = Resources.System.DisplayMetrics;
        outMetrics.WidthPixels = m.WidthPixels; outMetrics.HeightPixels = m.HeightPixels; outMetrics.Density = m.Density;
    }
}

public sealed class ViewTreeObserver : Java.Lang.Object
{
    public interface IOnPreDrawListener { bool OnPreDraw(); }
    readonly List<IOnPreDrawListener> listeners = new();
    public void AddOnPreDrawListener(IOnPreDrawListener listener) { lock (listeners) listeners.Add(listener); }
    public void RemoveOnPreDrawListener(IOnPreDrawListener listener) { lock (listeners) listeners.Remove(listener); }

    public bool DispatchOnPreDraw()
    {
        IOnPreDrawListener[] all;
        lock (listeners) all = listeners.ToArray();
        // The result is true when every listener returned true, the reverse of Android, which
        // returns true when the draw is to be cancelled.
        return all.Aggregate(true, (go, l) => l.OnPreDraw() && go);
    }
}

public enum MotionEventActions { Down = 0, Up = 1 }

public sealed class MotionEvent : Java.Lang.Object
{
    float x, y;
    public MotionEventActions Action { get; private set; }
    public long EventTime { get; private set; }
    public float GetX() => x;
    public float GetY() => y;
    public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
        new MotionEvent { EventTime = eventTime, Action = action, x = x, y = y };
}

// A down then an up: OnDown, then OnFling past Android's fling speed (50 to 8000 px/s at density 1), else OnSingleTapUp.
public class GestureDetector : Java.Lang.Object
{
    public interface IOnGestureListener
    {
        bool OnDown(MotionEvent e);
        bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
        void OnLongPress(MotionEvent e);
        bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
        void OnShowPress(MotionEvent e);
        bool OnSingleTapUp(MotionEvent e);
    }

    readonly IOnGestureListener listener;
    MotionEvent down;
    public GestureDetector(IOnGestureListener listener) { this.listener = listener; }

    public bool OnTouchEvent(MotionEvent e)
    {
        // OnShowPress, OnLongPress and OnScroll are never called here, unlike Android.
        if (e.Action == MotionEventActions.Down) { down = e; return listener.OnDown(e); }
        if (e.Action != MotionEventActions.Up || down == null) return false;
        var first = down;
        down = null;
        float seconds = Math.Max(1, e.EventTime - first.EventTime) / 1000f;
        float vx = Math.Clamp((e.GetX() - first.GetX()) / seconds, -8000, 8000), vy = Math.Clamp((e.GetY() - first.GetY()) / seconds, -8000, 8000);
        return Math.Abs(vx) > 50 || Math.Abs(vy) > 50 ? listener.OnFling(first, e, vx, vy) : listener.OnSingleTapUp(e);
    }
}

public class InflateException : Exception { public InflateException(string message) : base(message) { } }

// Builds views from Resources/layout/NAME.xml.
public class LayoutInflater : Java.Lang.Object
{
    static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
    readonly Context context;
    public LayoutInflater(Context context) { this.context = context; }

    public View Inflate(int resource, ViewGroup root, bool attachToRoot)
    {
        var view = Create(Resources.Xml("layout", resource), root);
        if (root == null || !attachToRoot) return view;
        root.AddView(view);
        return root;
    }

    /// <summary>
    /// Any unit suffix is dropped and the number scaled by density, so px, dp and sp count alike,
    /// unlike Android.
    /// </summary>
    static int Dimension(string value) => value == null || value == "wrap_content" ? ViewGroup.LayoutParams.WrapContent
        : value == "fill_parent" || value == "match_parent" ? ViewGroup.LayoutParams.MatchParent
        : (int)(float.Parse(new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray()), CultureInfo.InvariantCulture)
            * Resources.System.DisplayMetrics.Density);

    View Create(XElement e, ViewGroup parent)
    {
        string tag = e.Name.LocalName.Substring(e.Name.LocalName.LastIndexOf('.') + 1);
        // Only View types of this stub assembly are found, so a custom view class fails here,
        // while Android loads it.
        var type = typeof(View).Assembly.GetExportedTypes().FirstOrDefault(t => t.Name == tag && !t.IsAbstract && typeof(View).IsAssignableFrom(t))
            ?? throw new InflateException("Binary XML file: Error inflating class " + e.Name.LocalName);
        var view = (View)Activator.CreateInstance(type, context);
        string A(string name) => (string)e.Attribute(android + name);

        // Only id, size, src, background and orientation are read; others such as text or
        // visibility are ignored, unlike Android.
        if (A("id") != null) view.Id = Resources.Ref(A("id"));
        if (parent != null) view.LayoutParameters = parent.Params(Dimension(A("layout_width")), Dimension(A("layout_height")));
        if (A("src") != null && view is ImageView image) image.SetImageResource(Resources.Ref(A("src")));
        if (A("background") is string bg)
        {
            if (bg.StartsWith("#")) view.SetBackgroundColor(Color.ParseColor(bg));
            else view.SetBackgroundResource(Resources.Ref(bg));
        }
        if (A("orientation") == "vertical" && view is LinearLayout linear) linear.Orientation = Orientation.Vertical;
        if (view is ViewGroup group)
            foreach (var child in e.Elements()) group.AddView(Create(child, group));
        return view;
    }
}

public interface IMenu { IMenuItem FindItem(int id); }

public interface IMenuItem
{
    int ItemId { get; }
    IMenuItem SetTitle(string title);
    IMenuItem SetIcon(int iconRes);
}

// Host side: the options menu the host opens.
public class Menu : Java.Lang.Object, IMenu
{
    public List<MenuItem> Items { get; } = new();
    public IMenuItem FindItem(int id) => Items.Find(i => i.ItemId == id);
}

public class MenuItem : Java.Lang.Object, IMenuItem
{
    public int ItemId { get; internal set; }
    public string Title { get; private set; }
    public int Icon { get; private set; }
    public IMenuItem SetTitle(string title) { Title = title; return this; }
    public IMenuItem SetIcon(int iconRes) { Icon = iconRes; return this; }
}

// Reads Resources/menu/NAME.xml.
public class MenuInflater : Java.Lang.Object
{
    static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
    public MenuInflater(Context context) { }

    public void Inflate(int menuRes, IMenu menu)
    {
        // Submenu items are added flat here, unlike Android, and only id, title and icon are read.
        foreach (var item in Resources.Xml("menu", menuRes).Descendants("item"))
            ((Menu)menu).Items.Add((MenuItem)new MenuItem { ItemId = Resources.Ref((string)item.Attribute(android + "id")) }
                .SetTitle(Resources.Text((string)item.Attribute(android + "title"))).SetIcon(Resources.Ref((string)item.Attribute(android + "icon"))));
    }
}
