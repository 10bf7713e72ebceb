/*
 * Implements a read-through cache that keeps working offline. Results of fetch delegates are
 * stored as BinaryFormatter bytes under string keys. An entry is read back while it is fresh,
 * fetched again when it is stale and a connection exists, and served stale when offline.
 * Subclasses supply the storage, the entry dates, the connectivity flag and the way saves are run.
 * GetItem handles single values keyed by type and id. GetLatestContent keeps a newest-first list
 * of dated items per type, extending it backward page by page and merging new pages over old ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Android.Util;
using DorviRen.Entities;

namespace DorviRen.Logic.Cache
{
    public abstract class CacheProvider
    {
        /// <summary>
        /// Runs once before first use. A CacheDuration missing from durationDict would make the
        /// indexer throw KeyNotFoundException in GetItem and GetLatestContent.
        /// </summary>
        static CacheProvider()
        {
            durationDict = new Dictionary<CacheDuration, TimeSpan>
            {
                {CacheDuration.VeryShort, TimeSpan.FromHours(1)},
                {CacheDuration.Short, TimeSpan.FromHours(6)},
                {CacheDuration.Normal, TimeSpan.FromDays(1)},
                {CacheDuration.Long, TimeSpan.FromDays(30)},
                {CacheDuration.VeryLong, TimeSpan.FromDays(100)}
            };

            // Besides letters and digits, these are the only characters GetKey accepts.
            validChars = new HashSet<char> { '-', '_' };
        }

        protected static Dictionary<CacheDuration, TimeSpan> durationDict;
        private static HashSet<char> validChars;

        /// <summary>
        /// Each save is handed over as an action, and the caller returns its result right after
        /// without reading any outcome; whether the save runs now or later is up to the subclass.
        /// </summary>
        protected abstract Action<Action> AsyncTask { get; }
        /// <summary>
        /// A null result is treated everywhere as no entry. An entry stays fresh while this date
        /// plus the chosen duration is later than DateTime.Now.
        /// </summary>
        protected abstract DateTime? GetCacheDate(string key);
        protected abstract IEnumerable<string> GetAllCacheKeys();
        protected abstract bool HasConnection {get;}
        protected abstract void SaveCache(string key, byte[] data);
        protected abstract void DeleteCache(string key);
        protected abstract byte[] ReadCache(string key);

        /// <summary>
        /// Appends the id's text to type, so type "gallery" with id 15 gives "gallery15", and a
        /// null id gives type alone. A blank type throws ArgumentNullException, and a space or dot
        /// in either part throws ArgumentOutOfRangeException. char.IsLetter accepts any Unicode
        /// letter, not just ASCII.
        /// </summary>
        protected static string GetKey(string type, object id)
        {
            if(string.IsNullOrWhiteSpace(type))
            {
                throw new ArgumentNullException("type", "Klucz nie może być pusty");
            }

            var key = type + (id == null ? string.Empty : id.ToString());
            if(key.Any(c => !char.IsLetter(c) && !char.IsDigit(c) && !validChars.Contains(c)))
            {
                throw new ArgumentOutOfRangeException("klucz cache", "Klucz hash zawiera niedozwolone znaki");
            }
            return key;
        }

        /// <summary>
        /// The default value of T (null, or zero for numbers) deletes the entry instead of storing
        /// it; ClearCache relies on this. Content the formatter cannot serialize throws before
        /// anything is saved.
        /// </summary>
        private void SaveContent<T>(string key, T content)
        {
            if(object.Equals(content, default(T)))
            {
                DeleteCache(key);                
            }
            else
            {
                var output = new MemoryStream();
                try
                {
                    (new BinaryFormatter()).Serialize(output, content);
                    SaveCache(key, output.ToArray());
                }
                finally
                {
                    output.Dispose();
                }
            }
        }

        /// <summary>
        /// Corrupt bytes, or a stored type that is not T, throw here; each caller catches this and
        /// falls back to a fetch or to the default.
        /// </summary>
        private T GetContent<T>(string key)
        {
            using(var input = new MemoryStream(ReadCache(key)))
            {
                return (T)(new BinaryFormatter()).Deserialize(input);
            }
        }

        /// <summary>
        /// Runs getter on the calling thread and hands the save to AsyncTask. If getter throws, the
        /// exception propagates and nothing is saved.
        /// </summary>
        private T GetItem<T>(string key, Func<T> getter)
        {
            var result = getter();
            AsyncTask(() => SaveContent(key, result));
            return result;
        }

        /// <summary>
        /// Used when no usable cached copy exists: fetch when online, otherwise return defaultValue
        /// without calling getter.
        /// </summary>
        private T GetItemWithNoCache<T>(string key, Func<T> getter, T defaultValue)
        {
            if(HasConnection)
            {
                return GetItem(key, getter);
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Example: an entry dated 10:00 with Short (six hours) is read from the cache at 15:00. At
        /// 17:00 it is fetched again if online, or returned stale if offline. Any exception, from a
        /// bad key, from getter or from an unreadable entry on the offline path, is logged and
        /// becomes defaultValue.
        /// </summary>
        public T GetItem<T>(string type, object id, Func<T> getter, T defaultValue, CacheDuration duration)
        {
            try
            {
                string key = GetKey(type, id);
                var date = GetCacheDate(key);

                if(date != null)
                {
                    if(date.Value + durationDict[duration] > DateTime.Now)
                    {
                        try
                        {
                            return GetContent<T>(key);
                        }
                        catch
                        {
                            // An unreadable fresh entry is handled as if it were missing.
                            return GetItemWithNoCache<T>(key, getter, defaultValue);
                        }
                    }
                    else
                    {
                        if(HasConnection)
                        {
                            return GetItem(key, getter);
                        }
                        else
                        {
                            // Offline, an expired entry is still served rather than nothing.
                            return GetContent<T>(key);
                        }
                    }
                }
                else
                {
                    return GetItemWithNoCache<T>(key, getter, defaultValue);
                }
            }
            catch (Exception ex)
            {
                Log.Error("cache", string.Format("Błąd przy pobieraniu: {0}{1}:{2}", type, id, ex.ToString()));
                return defaultValue;
            }
        }

        /// <summary>
        /// Keys the value by type alone, since GetKey adds nothing for a null id.
        /// </summary>
        public T GetItem<T>(string type, Func<T> operation, T defaultValue, CacheDuration duration)
        {
            return GetItem(type, null, operation, defaultValue, duration);
        }

        /// <summary>
        /// Expects both lists ordered newest first. Old items dated outside the two ends of the new
        /// list, and not already in it, are kept; the result is re-sorted newest first.
        /// An empty new list leaves the current list unchanged.
        /// </summary>
        private static List<T> MergeContents<T>(List<T> currentContents, List<T> newContents)
            where T : IContentBase
        {
            if(newContents.Any())
            {
                var startDate = newContents.First().Publish;
                var endDate = newContents.Last().Publish;

                var ids = new HashSet<int>(newContents.Select(c => c.Id));

                // Example: new items dated 10, 9, 8 give startDate 10 and endDate 8. Old items
                // dated 12 or 5 are kept. An old item dated 9 is dropped even when its Id is
                // absent from the new list, and so are old items dated exactly 10 or 8.
                currentContents = currentContents.Where(c => (c.Publish > startDate || c.Publish < endDate) && !ids.Contains(c.Id))
                    .Union(newContents).OrderByDescending(c => c.Publish).ToList();
            }

            return currentContents;
        }

        /// <summary>
        /// Returns the whole merged list newest first, not one page. LatestDate is the oldest
        /// item's date, or date when the list is empty. It first fills any gap above a stale cached
        /// list, then pages backward until count items are older than date.
        /// </summary>
        private static LatestContentsBase<T> GetLatestContentInternal<T>(List<T> oldContent, DateTime date, int count, Func<DateTime, LatestContentsBase<T>> contentGetter, TimeSpan validPeriod)
            where T : IContentBase
        {
            int diff = 0;
            int cnt = -1;
            if(oldContent == null)
            {
                oldContent = new List<T>();
            }
            else
            {
                var list = new List<T>();
                // Example: newest cached item on day 1, date on day 10 and a one-day validPeriod.
                // Pages are fetched backward from day 10 until date is within a day of day 1,
                // count items are gathered, or a page comes back empty.
                while(oldContent.Any() && date - oldContent.First().Publish > validPeriod && cnt != 0 && list.Count < count)
                {
                    var newContent = contentGetter(date).Contents;
                    cnt = newContent.Count;
                    if(newContent.Any())
                    {
                        // date moves here, so the older-than-date count below, and LatestDate for
                        // an empty list, are measured from the end of the fetched gap rather than
                        // the caller's date.
                        date = newContent.Last().Publish;
                        list.AddRange(newContent);
                    }
                }
                oldContent = MergeContents(oldContent, list);
            }

            // diff counts items strictly older than date; the loop fetches more only while it is
            // below count.
            diff = oldContent.Count(c => c.Publish < date);
            
            do
            {
                if(diff < count)
                {
                    // Each fetch continues from the oldest item held, so pages step backward in
                    // time.
                    var firstDate = oldContent.Any() ? oldContent.Last().Publish : date;
                    var newContent = contentGetter(firstDate).Contents;
                    cnt = newContent.Count;
                    oldContent = MergeContents(oldContent, newContent);

                    diff = oldContent.Where(c => c.Publish < date).Count();
                }
            } while(diff < count && cnt > 0);

            return new LatestContentsBase<T>{ Contents = oldContent, LatestDate = oldContent.Any() ? oldContent.Last().Publish : date};
        }

        /// <summary>
        /// Online, rebuilds the list without the cache, saves the full list and returns it
        /// untrimmed. Offline, returns defaultContent as given.
        /// </summary>
        private LatestContentsBase<T> GetLatestContentWithNoCache<T>(string key, DateTime date, int count, Func<DateTime, LatestContentsBase<T>> contentGetter, LatestContentsBase<T> defaultContent, CacheDuration cacheDuration)
            where T : IContentBase
        {
            if(HasConnection)
            {
                var result = GetLatestContentInternal<T>(null, date, count, contentGetter, durationDict[cacheDuration]);
                AsyncTask(() => SaveContent(key, result.Contents));
                return result;
            }
            else
            {
                return defaultContent;
            }
        }

        /// <summary>
        /// The key is type plus "_latest" and skips GetKey's checks. Unlike GetItem, nothing here
        /// catches failures from GetCacheDate or from the no-cache fallbacks, so they reach the
        /// caller.
        /// </summary>
        public LatestContentsBase<T> GetLatestContent<T>(string type, DateTime date, int count, Func<DateTime, LatestContentsBase<T>> operation, LatestContentsBase<T> defaultValue, CacheDuration duration)
            where T : IContentBase
        {
            var key = type + "_latest";
            var cacheDate = GetCacheDate(key);
            if(cacheDate != null)
            {
                try
                {
                    // A read failure jumps to the catch below, and the list is rebuilt as if
                    // nothing were cached.
                    var oldContent = GetContent<List<T>>(key);
                    if(HasConnection)
                    {
                        // Freshness is checked only when online; offline, a cached list is served
                        // whatever its age.
                        if(cacheDate.Value + durationDict[duration] > DateTime.Now)
                        {
                            var newContents = GetLatestContentInternal<T>(oldContent, date, count, operation, durationDict[duration]);
                            AsyncTask(() => SaveContent(key, newContents.Contents));
                            // The saved list keeps everything merged, but the caller gets at most
                            // count items strictly older than date. For example, count 10 with
                            // date set to now returns the ten newest items.
                            var contents = newContents.Contents.Where(c => c.Publish < date).Take(count).ToList();

                            return new LatestContentsBase<T>
                            {
                                LatestDate = contents.Any() ? contents.Last().Publish : date,
                                Contents = contents,
                            };
                        }
                        else
                        {
                            // An expired list is discarded and rebuilt from date, replacing the
                            // stored one.
                            var result = GetLatestContentInternal<T>(null, date, count, operation, durationDict[duration]);
                            AsyncTask(() => SaveContent(key, result.Contents));
                            return result;
                        }
                    }
                    else
                    {
                        // Offline, the cached list is filtered and re-sorted locally, one page at
                        // a time.
                        var contents = oldContent.Where(c => c.Publish < date).OrderByDescending(c => c.Publish).Take(count).ToList();
                        return new LatestContentsBase<T>{ LatestDate = contents.Any() ? contents.Last().Publish : date, Contents = contents} ;
                    }
                }
                catch
                {
                    // Also reached when a fetch inside the try throws; the rebuild is then tried
                    // once more, and its own failure propagates.
                    return GetLatestContentWithNoCache(key, date, count, operation, defaultValue, duration);
                }
            }
            else
            {
                return GetLatestContentWithNoCache(key, date, count, operation, defaultValue, duration);
            }
        }

        /// <summary>
        /// Deletes dated entries: all of them when validDate is null, otherwise only those dated
        /// strictly before it. Keys with no date are left alone.
        /// </summary>
        public void ClearCache(DateTime? validDate = null)
        {
            foreach(var key in GetAllCacheKeys())
            {
                var date = GetCacheDate(key);
                if(date != null)
                {
                    if(validDate == null || date < validDate)
                    {
                        SaveContent<object>(key, null);
                    }
                }
            }
        }
    }
}
