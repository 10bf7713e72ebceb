using System;
using System.Collections.Generic;
using Android.Util;

namespace DorviRen.Logic.Cache
{
    /// <summary>
    /// The cache the app runs on: each entry is a file in AppLogic's cache directory named by its
    /// key, and writes are queued on the AsyncExecutor.
    /// </summary>
    public class AndroidCacheProvider : CacheProvider
    {
        private static readonly AndroidCacheProvider current = new AndroidCacheProvider();

        public static AndroidCacheProvider Current
        {
            get { return current; }
        }

        protected override Action<Action> AsyncTask
        {
            get { return a => AsyncExecutor.QueueTask(AsyncExecutor.TaskPriority.Low, a); }
        }

        protected override DateTime? GetCacheDate(string key)
        {
            return AppLogic.GetFileDate(key);
        }

        protected override IEnumerable<string> GetAllCacheKeys()
        {
            return AppLogic.GetAllFiles();
        }

        protected override bool HasConnection
        {
            get { return AppLogic.NetworkConnected; }
        }

        protected override void SaveCache(string key, byte[] data)
        {
            AppLogic.WriteFile(key, data);
        }

        protected override void DeleteCache(string key)
        {
            AppLogic.DeleteFile(key);
        }

        protected override byte[] ReadCache(string key)
        {
            return AppLogic.ReadFile(key);
        }

        /// <summary>
        /// Keeps the file at url as a plain cache file, downloaded again once older than duration
        /// while online, and returns its file:// URL; returns url itself when the file can't be
        /// had (offline and not cached, or the download fails).
        /// </summary>
        public string GetFileUrl(string url, CacheDuration duration)
        {
            // The same hash as UIHelper.GetBitmapData's key, under a prefix of its own.
            var key = GetKey("file_", UIHelper.GetUrlHash(url));
            DateTime? date = null;

            try
            {
                date = this.GetCacheDate(key);

                if ((date == null || date.Value + durationDict[duration] <= DateTime.Now) && this.HasConnection)
                {
                    this.SaveCache(key, UIHelper.DownloadBytes(url));
                    date = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                // A stale copy, if there is one, is still served.
                Log.Error("cache", string.Format("Błąd przy pobieraniu pliku: {0}:{1}", url, ex.ToString()));
            }

            return date == null ? url : "file://" + AppLogic.GetFilePath(key);
        }
    }
}
