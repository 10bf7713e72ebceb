// Plain stand-in of Xamarin's Mono.Android (see README): Java.Lang, Java.IO and Java.Net as the app calls them.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
        public static implicit operator Object(string value) => value == null ? null : new String(value);
    }

    public sealed class String : Object
    {
        readonly string value;
        public String(string value) { this.value = value; }
        public override string ToString() => value;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        readonly string path;
        public File(string path) { this.path = path; }
        public File(File dir, string name) : this(Path.Combine(dir.path, name)) { }
        public string AbsolutePath => Path.GetFullPath(path);

        public long LastModified()
        {
            FileSystemInfo info = Directory.Exists(path) ? new DirectoryInfo(path) : new FileInfo(path);
            return info.Exists ? new DateTimeOffset(info.LastWriteTimeUtc).ToUnixTimeMilliseconds() : 0;
        }

        public long Length() => System.IO.File.Exists(path) ? new FileInfo(path).Length : 0;
        public string[] List() => Directory.Exists(path) ? Directory.EnumerateFileSystemEntries(path).Select(Path.GetFileName).ToArray() : null;

        public bool Delete()
        {
            if (System.IO.File.Exists(path)) System.IO.File.Delete(path);
            else if (Directory.Exists(path) && !Directory.EnumerateFileSystemEntries(path).Any()) Directory.Delete(path);
            else return false;
            return true;
        }
    }

    public abstract class InputStream : Java.Lang.Object
    {
        internal Stream Stream;
        public int Read(byte[] buffer) => Read(buffer, 0, buffer.Length);
        public virtual int Read(byte[] buffer, int offset, int length)
        {
            if (length == 0) return 0;
            int n = Stream.ReadAtLeast(buffer.AsSpan(offset, length), length, false);
            return n == 0 ? -1 : n;
        }
        public virtual void Close() => Stream?.Dispose();
        protected override void Dispose(bool disposing) => Close();
    }

    public class FileInputStream : InputStream
    {
        public FileInputStream(File file) { Stream = new FileStream(file.AbsolutePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete); }
    }

    public class ByteArrayInputStream : InputStream
    {
        public ByteArrayInputStream(byte[] buf) { Stream = new MemoryStream(buf, false); }
    }

    public abstract class OutputStream : Java.Lang.Object
    {
        internal Stream Stream;
        public void Write(byte[] buffer) => Write(buffer, 0, buffer.Length);
        public virtual void Write(byte[] buffer, int offset, int count) => Stream.Write(buffer, offset, count);
        public virtual void Close() => Stream?.Dispose();
        protected override void Dispose(bool disposing) => Close();
    }

    public class FileOutputStream : OutputStream
    {
        public FileOutputStream(File file, bool append)
        {
            Stream = new FileStream(file.AbsolutePath, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);
        }
    }
}

namespace Java.Net
{
    public class URL : Java.Lang.Object
    {
        readonly Uri uri;
        public URL(string spec) { uri = new Uri(spec); }
        public URLConnection OpenConnection() => new URLConnection(uri);
    }

    // Downloads with .NET's HttpClient (default handler: http_proxy and HttpClient.DefaultProxy apply); fails while the network is off.
    public class URLConnection : Java.Lang.Object
    {
        static readonly HttpClient http = new HttpClient();
        readonly Uri uri;
        internal URLConnection(Uri uri) { this.uri = uri; }
        /// <summary>
        /// Stored but never read in this stub, while in Java it controls whether the connection may
        /// use an HTTP cache.
        /// </summary>
        public bool UseCaches { get; set; }

        /// <summary>
        /// The whole response body is read into memory here and always returned as a
        /// ByteArrayInputStream, while Java picks a content handler by the content type.
        /// </summary>
        public Java.Lang.Object Content
        {
            get
            {
                if (!Android.Net.ConnectivityManager.Connected) throw new IOException("Network is unreachable: " + uri);
                using var response = http.GetAsync(uri).GetAwaiter().GetResult();
                if ((int)response.StatusCode == 404) throw new FileNotFoundException(uri.ToString());
                if (!response.IsSuccessStatusCode) throw new IOException($"HTTP {(int)response.StatusCode}: {uri}");
                return new Java.IO.ByteArrayInputStream(response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
            }
        }
    }
}
