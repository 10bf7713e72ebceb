/*
 * Exercises AndroidCacheProvider on the UI thread of a launcher device started on the "Test"
 * activity, reading results only after the device settles. Entries are aged by backdating their
 * files' write times, and the device's network is switched off to check offline answers. Counters
 * and recorded dates show when the supplied operation really ran. Each offline test turns the
 * network back on in a finally block, so later tests start online.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorviRen.Entities;
using DorviRen.Logic.Cache;
using Xunit;
using static DorviRen.Logic.AppLogic;

namespace DorviRen.Tests
{
    /// <summary>
    /// CacheProvider's rules as the app runs them, through AndroidCacheProvider on the tests' own folder.
    /// </summary>
    [Collection("app")]
    public class CacheProviderTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own device and a
        /// counter starting at zero.
        /// </summary>
        private readonly Launcher.Device device = new Launcher.Device();
        private int calls;

        public CacheProviderTests(Portal portal)
        {
            this.device.Start("Test");
        }

        private string Get(string key, string value)
        {
            string result = null;
            // The operation counts its own runs, so a test can tell a cached answer from a fresh
            // fetch.
            this.device.RunUi(() => result = AndroidCacheProvider.Current.GetItem(key, () => { this.calls++; return value; }, "default", CacheDuration.Short));
            this.device.Settle();
            return result;
        }

        private static void Age(string key, int hours)
        {
            // Moves the entry's write time back by the given hours; the stale test uses 7, which
            // it expects to be past CacheDuration.Short.
            File.SetLastWriteTime(GetFilePath(key), DateTime.Now.AddHours(-hours));
        }

        /// <summary>A fresh entry is read from its file, without calling the operation.</summary>
        [Fact]
        public void FreshEntryIsReadFromTheFile()
        {
            // Deleting first makes the first Get run the operation (v1); the second Get must
            // return the stored v1 and leave calls at 1.
            File.Delete(GetFilePath("cp_fresh"));
            Assert.Equal("v1", this.Get("cp_fresh", "v1"));
            Assert.Equal("v1", this.Get("cp_fresh", "v2"));
            Assert.Equal(1, this.calls);
        }

        /// <summary>A stale entry is refreshed online and still served offline; with nothing cached, offline gives the default.</summary>
        [Fact]
        public void StaleEntryIsRefreshedOnlineAndServedOffline()
        {
            // With no file for cp_none, the offline Get below has nothing cached and must fall
            // back to "default".
            File.Delete(GetFilePath("cp_none"));
            this.Get("cp_stale", "v1");
            Age("cp_stale", 7);
            // The aged entry makes the operation run again, giving v2 and calls 2.
            Assert.Equal("v2", this.Get("cp_stale", "v2"));

            Age("cp_stale", 7);
            this.device.Execute("network off");
            try
            {
                // Offline, the stale v2 is served without running the operation, so calls stays 2.
                Assert.Equal("v2", this.Get("cp_stale", "v3"));
                Assert.Equal("default", this.Get("cp_none", "v3"));
            }
            finally
            {
                this.device.Execute("network on");
            }
            Assert.Equal(2, this.calls);
        }

        /// <summary>GetLatestContent pages back through older dates until it holds the count, keeping the pages held.</summary>
        [Fact]
        public void LatestContentPagesBackUntilItHoldsTheCount()
        {
            var now = DateTime.Now;
            // Ids 0 to 24 are published 1 to 25 hours before now, so a higher id is always older.
            var items = Enumerable.Range(0, 25).Select(n => new ContentExtended { Id = n, Publish = now.AddHours(-n - 1) }).ToList();
            var dates = new List<DateTime>();
            LatestContentsBase<ContentExtended> result = null;
            File.Delete(GetFilePath("cp_paged_latest"));
            this.device.RunUi(() => result = AndroidCacheProvider.Current.GetLatestContent("cp_paged", now, 10, date =>
            {
                dates.Add(date);
                // Each page holds at most 4 items older than the date asked for, so 10 items need
                // 3 pages: ids 0–3, 4–7 and 8–11.
                return new LatestContentsBase<ContentExtended> { Contents = items.Where(c => c.Publish < date).Take(4).ToList() };
            }, new LatestContentsBase<ContentExtended>(), CacheDuration.Normal));
            this.device.Settle();

            Assert.Equal(Enumerable.Range(0, 10), result.Contents.Take(10).Select(c => c.Id));
            Assert.Equal(result.Contents.Count, result.Contents.Select(c => c.Id).Distinct().Count());
            // More than one page was fetched, and each later date is strictly earlier than the one
            // before.
            Assert.True(dates.Count > 1 && dates.Zip(dates.Skip(1), (a, b) => b < a).All(b => b));
        }

        /// <summary>Offline, with more than the count cached, the next page goes on from the last item returned.</summary>
        [Fact]
        public void OfflinePageGoesOnFromTheLastItemReturned()
        {
            var now = DateTime.Now;
            var items = Enumerable.Range(0, 25).Select(n => new ContentExtended { Id = n, Publish = now.AddHours(-n - 1) }).ToList();
            Func<DateTime, LatestContentsBase<ContentExtended>> getter = date => new LatestContentsBase<ContentExtended> { Contents = items.Where(c => c.Publish < date).ToList() };
            LatestContentsBase<ContentExtended> second = null;
            File.Delete(GetFilePath("cp_offline_latest"));
            // Online with count 25, a single call fetches and stores all 25 items.
            this.device.RunUi(() => AndroidCacheProvider.Current.GetLatestContent("cp_offline", now, 25, getter, new LatestContentsBase<ContentExtended>(), CacheDuration.Normal));
            this.device.Settle();
            this.device.Execute("network off");
            try
            {
                this.device.RunUi(() =>
                {
                    var first = AndroidCacheProvider.Current.GetLatestContent("cp_offline", now, 10, getter, new LatestContentsBase<ContentExtended>(), CacheDuration.Normal);
                    // The second call starts from the first page's LatestDate, so it should return
                    // ids 10 to 19.
                    second = AndroidCacheProvider.Current.GetLatestContent("cp_offline", first.LatestDate, 10, getter, new LatestContentsBase<ContentExtended>(), CacheDuration.Normal);
                });
            }
            finally
            {
                this.device.Execute("network on");
            }
            Assert.Equal(Enumerable.Range(10, 10), second.Contents.Select(c => c.Id));
        }
    }
}
