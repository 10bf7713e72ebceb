// Plain stand-in of Android's part for this project (see README): starts an activity, runs its UI thread,
// waits for the app's tasks, raises taps, flings and menus, prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Env = Android.OS.Environment;

namespace Launcher
{
    public class CommandException : Exception { public CommandException(string message) : base(message) { } }

    // Runs tasks on the thread pool, counting the unfinished ones: UI work runs inside it, so the app's
    // StartNew and Parallel.ForEach (TaskScheduler.Current), nested ones too, come here.
    sealed class CountingScheduler : TaskScheduler
    {
        int running;
        public int Running => Volatile.Read(ref running);

        protected override void QueueTask(Task task)
        {
            Interlocked.Increment(ref running);
            ThreadPool.UnsafeQueueUserWorkItem(_ => { try { TryExecuteTask(task); } finally { Interlocked.Decrement(ref running); } }, null);
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => TryExecuteTask(task);
        protected override IEnumerable<Task> GetScheduledTasks() => null;
    }

    public class Device
    {
        readonly CountingScheduler scheduler = new CountingScheduler();
        Menu menu;

        public Activity Activity { get; private set; }
        const int SettleSeconds = 60;

        // Creates the activity marked MainLauncher, or the one named, on the calling thread (the UI thread from now on),
        // calls OnCreate(null) and settles.
        public Activity Start(string activityName = null)
        {
            var type = typeof(DorviRen.Resource).Assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>() is ActivityAttribute a
                && (activityName == null ? a.MainLauncher : t.Name.Equals(activityName, StringComparison.OrdinalIgnoreCase))) ?? throw new CommandException("no activity " + activityName);
            Looper.PrepareMainLooper();
            menu = null;
            RunUi(() => { Activity = (Activity)System.Activator.CreateInstance(type); Activity.PerformCreate(null); });
            Settle();
            return Activity;
        }

        // Runs UI work inside the counting scheduler; what it throws (the app's crash) is rethrown.
        public void RunUi(Action action)
        {
            var task = new Task(action);
            task.RunSynchronously(scheduler);
            if (task.Exception != null) ExceptionDispatchInfo.Throw(task.Exception.InnerException);
        }

        // Lays the views out (adapter views ask for their item views) and runs the pre-draw listeners.
        public void Draw()
        {
            var size = Activity.Resources.DisplayMetrics;
            var decor = Activity.Window.DecorView;
            // The pre-draw listeners' result is ignored, so a cancelled draw is not retried as on
            // Android.
            RunUi(() => { decor.Layout(0, 0, size.WidthPixels, size.HeightPixels); decor.ViewTreeObserver.DispatchOnPreDraw(); });
        }

        // Runs queued UI actions and draws until nothing is queued and no task runs (at most SettleSeconds).
        public void Settle()
        {
            var end = DateTime.UtcNow.AddSeconds(SettleSeconds);
            while (true)
            {
                while (Looper.MainLooper.TryTake(out var action)) RunUi(action);
                Draw();
                if (scheduler.Running == 0 && !Looper.MainLooper.HasQueued) return;
                if (DateTime.UtcNow > end) { Console.Error.WriteLine("launcher: still busy after " + SettleSeconds + " s"); return; }
                Thread.Sleep(1);
            }
        }

        public string Execute(string command)
        {
            var w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string output = "";
            int Arg(int i) => w.Length > i && int.TryParse(w[i], out var n) ? n : throw new CommandException("expected a number: " + command);
            switch (w.FirstOrDefault() + " " + w.Length)
            {
                case "tap 2": var view = Find<View>(w[1]); RunUi(() => view.PerformClick()); break;
                case "pick 4":
                    var row = Find<ListView>(w[1]).GetChildAt(Arg(2)) ?? throw new CommandException("row not on the screen: " + command);
                    Click(Shown(row).OfType<Gallery>().FirstOrDefault() ?? throw new CommandException("no gallery in the row"), Arg(3));
                    break;
                case "item 3": Click(Find<AdapterView>(w[1]), Arg(2)); break;
                case "fling 4": Fling(Find<View>(w[1]), Arg(2), Arg(3)); break;
                case "menu 1": RunUi(() => output = OpenMenu()); break;
                case "menu 2":
                    RunUi(() =>
                    {
                        if (menu == null) OpenMenu();
                        Activity.OnOptionsItemSelected(menu.FindItem(Id(w[1])) ?? throw new CommandException("no menu item " + w[1]));
                    });
                    break;
                case "network 2":
                    ConnectivityManager.Connected = On(w[1]);
                    Broadcast("android.net.conn.CONNECTIVITY_CHANGE");
                    break;
                case "storage 2":
                    Env.ExternalStorageState = On(w[1]) ? Env.MediaMounted : Env.MediaRemoved;
                    Broadcast(On(w[1]) ? "android.intent.action.MEDIA_MOUNTED" : "android.intent.action.MEDIA_REMOVED");
                    break;
                case "show 1": break;
                default: throw new CommandException("unknown command: " + command);
            }
            Settle();
            return output + Screen();
        }

        void Broadcast(string action) => RunUi(() => Activity.SendBroadcast(new Intent(action)));
        static bool On(string s) => s == "on" ? true : s == "off" ? false : throw new CommandException("expected on or off: " + s);

        int Id(string name)
        {
            int id = Activity.Resources.GetIdentifier(name, "id", null);
            return id != 0 ? id : throw new CommandException("no id " + name);
        }

        string Name(int id)
        {
            try { return Activity.Resources.GetResourceEntryName(id); }
            catch (Android.Content.Res.Resources.NotFoundException) { return id.ToString(); }
        }

        // A shown view (not gone, not on a hidden page) with that id.
        public T Find<T>(string idName) where T : View
        {
            int id = Id(idName);
            return Shown(Activity.Window.DecorView).FirstOrDefault(v => v.Id == id) as T ?? throw new CommandException(idName + " is not a shown " + typeof(T).Name);
        }

        static IEnumerable<View> Children(View v) => v is ViewAnimator a ? new[] { a.CurrentView }.Where(c => c != null && c.Visibility != ViewStates.Gone)
            : v is ViewGroup g ? Enumerable.Range(0, g.ChildCount).Select(g.GetChildAt).Where(c => c.Visibility != ViewStates.Gone) : Enumerable.Empty<View>();

        static IEnumerable<View> Shown(View v) => new[] { v }.Concat(Children(v).SelectMany(Shown));

        // ItemClick (if the adapter enables it); a Gallery then selects the item.
        void Click(AdapterView list, int position)
        {
            var item = list.GetChildAt(position) ?? throw new CommandException("item " + position + " is not on the screen");
            RunUi(() =>
            {
                if (list is AbsListView l && !l.Adapter.IsEnabled(position)) return;
                list.PerformItemClick(item, position, list.RawAdapter.GetItemId(position));
                if (list is Gallery) list.SetSelection(position);
            });
        }

        // A down in the view's middle, an up 100 ms later moved at vx, vy pixels a second.
        void Fling(View view, float vx, float vy)
        {
            float x = view.Width / 2f, y = view.Height / 2f;
            // Only a down and an up are sent, with no move events between them as a real finger on
            // Android would send.
            var down = MotionEvent.Obtain(0, 0, MotionEventActions.Down, x, y, 0);
            var up = MotionEvent.Obtain(0, 100, MotionEventActions.Up, x + vx / 10, y + vy / 10, 0);
            RunUi(() => { view.DispatchTouchEvent(down); view.DispatchTouchEvent(up); });
        }

        // OnCreateOptionsMenu the first time, OnPrepareOptionsMenu each time; lists the items.
        string OpenMenu()
        {
            if (menu == null) { menu = new Menu(); Activity.OnCreateOptionsMenu(menu); }
            Activity.OnPrepareOptionsMenu(menu);
            return string.Concat(menu.Items.Select(i => $"menu {Name(i.ItemId)} \"{i.Title}\"{(i.Icon != 0 ? " icon=" + Name(i.Icon) : "")}\n"));
        }

        // The visible view tree, one view a line: kind, #id and state.
        public string Screen()
        {
            var sb = new StringBuilder();
            foreach (var v in Children(Activity.Window.DecorView)) Print(sb, v, 0);
            return sb.ToString();
        }

        void Print(StringBuilder sb, View v, int depth)
        {
            sb.Append(' ', depth * 2).Append(v.GetType().Name);
            if (v.Id > 0) sb.Append(" #").Append(Name(v.Id));
            if (v.Visibility == ViewStates.Invisible) sb.Append(" invisible");
            switch (v)
            {
                case TextView t:
                    sb.Append(" \"").Append(t.Text?.Replace("\n", "\\n")).Append('"');
                    if ((t.CurrentTextColor & 0xFFFFFF) != 0) sb.Append($" color=#{t.CurrentTextColor & 0xFFFFFF:X6}");
                    break;
                case ImageView i: sb.Append(Image(i.Drawable)); break;
                case ImageSwitcher s: sb.Append(Image((s.CurrentView as ImageView)?.Drawable)); break;
                case WebView web when web.Html != null:
                    sb.Append(" title=\"").Append(Regex.Match(web.Html, "<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value.Trim()).Append('"');
                    foreach (Match m in Regex.Matches(web.Html, "<img[^>]*\\ssrc=[\"']([^\"']*)", RegexOptions.IgnoreCase)) sb.Append(" img=").Append(m.Groups[1].Value);
                    break;
                case AdapterView a:
                    sb.Append($" items={a.ChildCount}/{a.Count}");
                    if (a.SelectedItemPosition >= 0) sb.Append(" selected=").Append(a.SelectedItemPosition);
                    break;
            }
            if (v.BackgroundColor is Android.Graphics.Color c) sb.Append(" bg=").Append(c);
            else if (v.BackgroundResource != 0) sb.Append(" bg=").Append(Name(v.BackgroundResource));
            sb.Append('\n');
            if (!(v is ImageSwitcher))
                foreach (var child in Children(v)) Print(sb, child, depth + 1);
        }

        string Image(Drawable d) => d is BitmapDrawable b ? $" image={b.Bitmap.Width}x{b.Bitmap.Height}{(b.Bitmap.IsRecycled ? " recycled" : "")}"
            : d != null ? " image=" + Name(d.ResourceId) : "";
    }
}
