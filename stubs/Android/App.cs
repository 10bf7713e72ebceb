// Plain stand-in of Xamarin's Mono.Android (see README): Android.App (activities, services).
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App;

[AttributeUsage(AttributeTargets.Class)]
public sealed class ActivityAttribute : Attribute
{
    public string Label { get; set; }
    public bool MainLauncher { get; set; }
    public ScreenOrientation ScreenOrientation { get; set; }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class ServiceAttribute : Attribute { }

public class Application : ContextWrapper
{
    internal static readonly Application Instance = new Application();
}

public class Activity : ContextWrapper
{
    public Activity()
    {
        Android.Content.Res.Resources.Use(GetType().Assembly);
        if (Looper.MainLooper == null) Looper.PrepareMainLooper();
        Window = new Window(new Android.Widget.FrameLayout(this));
    }

    public Window Window { get; }
    public IWindowManager WindowManager { get; } = new WindowManager();
    public LayoutInflater LayoutInflater => new LayoutInflater(this);
    public MenuInflater MenuInflater => new MenuInflater(this);

    protected virtual void OnCreate(Bundle savedInstanceState) { }
    // Host side: what Android does to start the activity.
    public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

    /// <summary>
    /// Always true here, with no check of timing; Android returns whether the feature is supported
    /// and throws when it is requested after content has been added.
    /// </summary>
    public bool RequestWindowFeature(WindowFeatures featureId) => true;

    public void SetContentView(int layoutResID)
    {
        var content = (ViewGroup)Window.DecorView;
        content.RemoveAllViews();
        LayoutInflater.Inflate(layoutResID, content, true);
    }

    public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

    public void RunOnUiThread(Action action)
    {
        if (Looper.MainLooper.IsCurrentThread) action();
        else Looper.MainLooper.Post(action);
    }

    public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
    public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
    public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
}

public abstract class Service : ContextWrapper { }

public abstract class IntentService : Service
{
    /// <summary>
    /// The name is ignored here, while Android names the worker thread with it.
    /// </summary>
    protected IntentService(string name) { }
    protected abstract void OnHandleIntent(Intent intent);
}
