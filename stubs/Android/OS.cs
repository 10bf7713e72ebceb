// Plain stand-in of Xamarin's Mono.Android (see README): Android.OS, Android.Net, Android.Util, Android.Runtime, Android.Resource.
using System;
using System.Collections.Concurrent;
using System.IO;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public static class Environment
    {
        public const string MediaMounted = "mounted", MediaRemoved = "removed";
        // The host sets it (storage on/off).
        public static string ExternalStorageState { get; set; } = MediaMounted;
    }

    public class StatFs : Java.Lang.Object
    {
        public StatFs(string path)
        {
            // Fixed at 4096 in this stub, while Android reports the filesystem's own block size.
            BlockSize = 4096;
            AvailableBlocks = (int)Math.Min(int.MaxValue, new DriveInfo(Path.GetFullPath(path)).AvailableFreeSpace / BlockSize);
        }
        public int AvailableBlocks { get; }
        public int BlockSize { get; }
    }

    // The UI thread's queue: RunOnUiThread and broadcasts post here, the host runs what is queued.
    public sealed class Looper
    {
        readonly ConcurrentQueue<Action> queue = new();
        readonly int thread = System.Environment.CurrentManagedThreadId;
        public static Looper MainLooper { get; private set; }
        public static void PrepareMainLooper() => MainLooper = new Looper();
        public bool IsCurrentThread => System.Environment.CurrentManagedThreadId == thread;
        /// <summary>
        /// Posted actions run only when the host drains them through TryTake, while an Android
        /// Looper runs its own queue.
        /// </summary>
        public void Post(Action action) => queue.Enqueue(action);
        public bool TryTake(out Action action) => queue.TryDequeue(out action);
        public bool HasQueued => !queue.IsEmpty;
    }
}

namespace Android.Net
{
    public class ConnectivityManager : Java.Lang.Object
    {
        // The host turns it off and on (network on/off).
        public static bool Connected { get; set; } = true;
        public NetworkInfo ActiveNetworkInfo => Connected ? new NetworkInfo() : null;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => ConnectivityManager.Connected;
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Always returns 0 here, while Android's Log methods return the number of bytes written.
        /// </summary>
        public static int Error(string tag, string msg) => Write("E", tag, msg);
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        static int Write(string level, string tag, string msg) { Console.Error.WriteLine(level + "/" + tag + ": " + msg); return 0; }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }
}

namespace Android.Runtime
{
    public class InputStreamInvoker : Stream
    {
        public InputStreamInvoker(Java.IO.InputStream stream) { BaseInputStream = stream; }
        public Java.IO.InputStream BaseInputStream { get; }
        public override int Read(byte[] buffer, int offset, int count) => Math.Max(0, BaseInputStream.Read(buffer, offset, count));
        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        protected override void Dispose(bool disposing) { if (disposing) BaseInputStream.Close(); base.Dispose(disposing); }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Animation
        {
            public const int SlideInLeft = 17432578, SlideOutRight = 17432579;
        }
    }
}
