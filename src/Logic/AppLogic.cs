/*
 * Static front end that fetches news content (articles, galleries, multimedia, comments,
 * categories) as JSON from one web service and routes every fetch through
 * AndroidCacheProvider.Current. Each public getter hands the cache a key, a download-and-parse
 * delegate, a fallback value and a duration; the Fill… helpers and PZContentFromArray turn the
 * JSON into entities. Register must run first: it records the Context used to read assets (HTML
 * templates, jQuery, fonts) and picks the cache directory. It also registers broadcast receivers
 * that keep cacheDir and NetworkConnected current. The file I/O methods under Cache Provider all
 * resolve names against cacheDir, and the date helpers produce Polish display strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Json;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Java.IO;
using DorviRen.Entities;
using DorviRen.Logic.Cache;
using Math = System.Math;

namespace DorviRen.Logic
{
    public static partial class AppLogic
    {
        #region Fields

        /// <summary>
        /// Base address that every request path is joined to in DownloadString, and that GetBaseUrl
        /// returns as is.
        /// </summary>
        private const string ServiceUrl = "http://www.news-portal.example";

        /// <summary>
        /// Built-in RGB colours keyed by the category ids that GetCategoryColor looks up. The
        /// dictionary is given to the cache both as the producing operation and as the fallback, so
        /// the cache's copy, not this one, is what gets converted.
        /// </summary>
        private static readonly Dictionary<int, PZColor> defaultCategoryColorsDict = new Dictionary<int, PZColor>
            {
                {1, new PZColor(211,1,30)},
                {3, new PZColor(20,47,80)},
                {5, new PZColor(168,101,0)},
                {2, new PZColor(4,123,188)},
                {4, new PZColor(150,16,50)},
                {6, new PZColor(120,117,0)},
                {7, new PZColor(0,62,124)},
                {8, new PZColor(163,14,24)},
                {9, new PZColor(0,0,0)},
                {16, new PZColor(118,91,49)},
                {20, new PZColor(211, 1, 30)},
                {21, new PZColor(20,47,80)},
                {22, new PZColor(168, 101, 0)},
            };

        /// <summary>
        /// Stays null until the first GetCategoryColor call fills it with converted Android
        /// colours. After that it is never rebuilt during the process lifetime.
        /// </summary>
        private static Dictionary<int, Android.Graphics.Color> categoryColorsDict = null;

        /// <summary>
        /// Captures the double-quoted src value of an img tag that has whitespace before src. For
        /// example, &lt;img class="x" src="a.jpg"&gt; yields source "a.jpg". Single-quoted src
        /// values are not matched.
        /// </summary>
        private static readonly Regex imageSrc = new Regex("<img[^>]* src=\"(?<source>([^\"]*))\"[^>]*>");
        /// <summary>
        /// Lazily filled by ArticleTemplate with the asset HTML after the jQuery source has been
        /// inlined.
        /// </summary>
        private static string articleTemplate = null;
        /// <summary>
        /// Shared fallback returned when an article cannot be fetched or read from cache. Publish
        /// is fixed when the class is initialised, not on each use.
        /// </summary>
        private static Article defaultArticle = new Article
            {
                Title = "Treść nie została pobrana do cache",
                Id = 0,
                Content = "Z powodu braku połączenia internetowego podana treść nie została pobrana",
                Publish = DateTime.Now
            };
        /// <summary>
        /// Gallery fallback with an empty, non-null Images list, so callers can enumerate it
        /// without a null check.
        /// </summary>
        private static Gallery defaultGallery = new Gallery
            {
                Title = "Treść nie została pobrana do cache",
                Description = "Z powodu braku połączenia internetowego podana treść nie została pobrana",
                Images = new List<ArticleImage>(),
                Publish = DateTime.Now
            };
        /// <summary>
        /// Lazily filled by MultimediaTemplate, the same way as articleTemplate.
        /// </summary>
        private static string multimediaTemplate = null;
        /// <summary>
        /// Multimedia fallback. Code is empty rather than null.
        /// </summary>
        private static Multimedia defaultMultimedia = new Multimedia
        {
            Code = string.Empty,
            Title = "Treść nie została pobrana do cache",
            Content = "Z powodu braku połączenia internetowego podana treść nie została pobrana",
            Publish = DateTime.Now
        };
        /// <summary>
        /// Both fonts are created on first property access and reused afterwards.
        /// </summary>
        private static Typeface defaultFont = null;
        private static Typeface articleFont = null;
        /// <summary>
        /// Makes Register do its one-time setup (cache directory, receivers, connectivity) on the
        /// first call only.
        /// </summary>
        private static bool firstRun = true;

        /// <summary>
        /// Directory that every cache file method resolves names against. It stays null until
        /// Register runs, and the SD card receiver may swap it later.
        /// </summary>
        private static Java.IO.File cacheDir = null;

        /// <summary>
        /// Context whose Assets supply the templates, jQuery and fonts. Register overwrites it on
        /// every call.
        /// </summary>
        private static Context app = null;

        #endregion

        #region Private Methods

        /// <summary>
        /// Performs a blocking GET and returns the body as a string. The WebClient is disposed
        /// after each request.
        /// </summary>
        private static string DownloadString(string operation)
        {
            using (var client = new WebClient())
            {
                // Joins the base address and the operation with one slash. For example,
                // "api/GetLatestArticle" becomes base + "/api/GetLatestArticle".
                var serviceUri = new System.Uri(ServiceUrl + '/' + operation);
                return client.DownloadString(serviceUri);
            }
        }

        private static string FormatDateTime(DateTime datetime)
        {
            // Fourteen digits, year through second. This is the date parameter sent by the
            // ...ByCategory and GetComments requests.
            return datetime.ToString("yyyyMMddHHmmss");
        }

        private static string ToMonthString(DateTime datetime)
        {
            return datetime.ToString("yyyyMM");
        }

        private static string ToDayString(DateTime datetime)
        {
            return datetime.ToString("yyyyMMdd");
        }

        /// <summary>
        /// Cache id of an item: the id alone, with the neighbours asked for appended, e.g. "4840_previous_next"
        /// </summary>
        private static string GetItemKey(int id, bool previous, bool next)
        {
            // The argument order here is id, previous, next, while the public getters take next
            // before previous. The callers pass the two flags in this order.
            return id + (previous ? "_previous" : string.Empty) + (next ? "_next" : string.Empty);
        }

        #endregion

        #region Public Methods

        public static string GetBaseUrl()
        {
            return ServiceUrl;
        }

        /// <summary>
        /// Rewrites every matched image URL in the HTML to the URL returned by the cache provider,
        /// so images can be served from the local cache.
        /// </summary>
        public static string ParseImages(string content)
        {
            // Guards the shared content variable, because the loop body runs on several threads at
            // once.
            object locker = new object();

            // Matches are collected from the original string before any replacement, so the
            // rewritten URLs are not rescanned.
            Parallel.ForEach(imageSrc.Matches(content).Cast<Match>(), m =>
            {
                var imageUrl = m.Groups["source"].Value;
                var newImageUrl = AndroidCacheProvider.Current.GetFileUrl(imageUrl, CacheDuration.Long);

                // Replacement happens only when the cache provider returned a different URL.
                // string.Replace changes every occurrence, so a URL that appears twice is
                // rewritten by the first match that reaches it.
                if (imageUrl != newImageUrl)
                    lock (locker)
                        content = content.Replace(imageUrl, newImageUrl);
            });

            return content;
        }

        /// <summary>
        /// Returns the colour for a category id, e.g. 2 gives RGB 4,123,188, and any id missing
        /// from the dictionary, such as 10, gives black.
        /// </summary>
        public static Android.Graphics.Color GetCategoryColor(int categoryId)
        {
            // First call only: fetches the colour table through the cache with a very long
            // duration, then converts each PZColor once.
            if (categoryColorsDict == null)
                categoryColorsDict =
                    AndroidCacheProvider.Current.GetItem("categoryColorsDict", operation: () => defaultCategoryColorsDict, defaultValue: defaultCategoryColorsDict, duration: CacheDuration.VeryLong)
                                        .ToDictionary(c => c.Key, c => c.Value.ToAndroidColor());

            if (!categoryColorsDict.ContainsKey(categoryId))
                return new Android.Graphics.Color(0, 0, 0);

            return categoryColorsDict[categoryId];
        }

        /// <summary>
        /// Fetches an id-to-title map, using the operation name both as the cache key and as the
        /// request path. An empty dictionary is the fallback.
        /// </summary>
        private static Dictionary<int, string> GetCategories(string operation)
        {
            return AndroidCacheProvider.Current.GetItem<Dictionary<int, string>>(operation,
                    operation: () =>
                        {
                            var result = JsonValue.Parse(DownloadString(operation));
                            var dict = new Dictionary<int, string>();

                            // Expects a JSON array of objects with Id and Title. Dictionary.Add
                            // throws if the response repeats an Id.
                            foreach (var item in result as JsonArray)
                            {
                                dict.Add(item["Id"], item["Title"]);
                            }

                            return dict;
                        },
                    defaultValue: new Dictionary<int, string>(),
                    duration: CacheDuration.VeryLong);
        }

        public static Dictionary<int, string> GetArticleCategories()
        {
            return GetCategories("getarticlecategories");
        }

        /// <summary>
        /// Reads jquery.js from the assets on every access without caching it. Only the template
        /// getters use it, and they cache their own result.
        /// </summary>
        private static string JQueryTemplate
        {
            get
            {
                using (var assetReader = new StreamReader(app.Assets.Open("jquery.js")))
                {
                    return assetReader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Needs app set by Register before first use. It loads the template once and substitutes
        /// the {jquery} placeholder with the full jQuery source.
        /// </summary>
        private static string ArticleTemplate
        {
            get
            {
                if (articleTemplate == null)
                {
                    using (var assetReader = new StreamReader(app.Assets.Open("ArticleTemplate.html")))
                    {
                        articleTemplate = assetReader.ReadToEnd();
                        articleTemplate = articleTemplate.Replace("{jquery}", JQueryTemplate);
                    }
                }

                return articleTemplate;
            }
        }

        /// <summary>
        /// Short-lived cache entry under a fixed key. On failure the shared defaultArticle is
        /// returned.
        /// </summary>
        public static Article GetLatestArticle()
        {
            var latestArticle = AndroidCacheProvider.Current.GetItem("latestarticle",
                operation: () => 
                {
                    var result = JsonValue.Parse(DownloadString("api/GetLatestArticle"));
                    var article = new Article();
                    FillArticle(article, result as JsonObject);

                    return article;
                },
                defaultValue: defaultArticle,
                duration: CacheDuration.Short);

            return latestArticle;
        }

        /// <summary>
        /// Each combination of id and neighbour flags is cached separately under the "article"
        /// region. For example, id 12 with previous only is stored as "12_previous".
        /// </summary>
        public static Article GetArticle(int id, bool next = false, bool previous = false)
        {
            var cachedArticle = AndroidCacheProvider.Current.GetItem("article",
                GetItemKey(id, previous, next), () =>
                {
                    // bool values format as "True"/"False" in the query string.
                    var result = JsonValue.Parse(DownloadString(string.Format("api/GetArticle/{0}?previous={1}&next={2}", id, previous, next)));
                    var article = new Article();
                    FillArticle(article, result as JsonObject);

                    // The neighbouring items are filled only when the response carries them.
                    // Otherwise Previous and Next stay unset on the article.
                    if (result["previous"] != null)
                    {
                        article.Previous = new Article();
                        FillArticle(article.Previous, result["previous"] as JsonObject);
                    }

                    if (result["next"] != null)
                    {
                        article.Next = new Article();
                        FillArticle(article.Next, result["next"] as JsonObject);
                    }

                    return article;
                },
                defaultValue: defaultArticle,
                duration: CacheDuration.Long);

            return cachedArticle;
        }

        public static List<Content> GetTopArticles(int? id)
        {
            return GetTopContent("GetTopArticles", id);
        }

        /// <summary>
        /// Delegates paging to GetLatestContent with a per-category key such as "articles7". The
        /// operation receives the time to fetch from and encodes it with FormatDateTime.
        /// </summary>
        public static LatestContentsBase<ContentExtended> GetArticlesByCategory(int categoryId, DateTime date)
        {
            return AndroidCacheProvider.Current.GetLatestContent<ContentExtended>("articles" + categoryId.ToString(), date, 50, operation: time =>
                {
                    var services = DownloadString(string.Format("api/GetArticlesByCategory/{0}?date={1}", categoryId, FormatDateTime(time)));
                    // The JSON array is converted by PZContentFromArray.
                    return PZContentFromArray(JsonValue.Parse(services) as JsonArray);
                },
                defaultValue: new LatestContentsBase<ContentExtended>(),
                duration: CacheDuration.Normal);
        }

        public static Dictionary<int, string> GetGalleryCategories()
        {
            return GetCategories("GetGalleryCategories");
        }

        /// <summary>
        /// Same pattern as GetLatestArticle, with defaultGallery as the fallback.
        /// </summary>
        public static Gallery GetLatestGallery()
        {
            var latestGallery = AndroidCacheProvider.Current.GetItem("latestgallery",
                operation: () =>
                {
                    var result = JsonValue.Parse(DownloadString("api/GetLatestGallery"));
                    var gallery = new Gallery();
                    FillGallery(gallery, result as JsonObject);

                    return gallery;
                },
                defaultValue: defaultGallery,
                duration: CacheDuration.Short);

            return latestGallery;
        }

        /// <summary>
        /// Mirrors GetArticle under the "gallery" cache region, keyed the same way.
        /// </summary>
        public static Gallery GetGallery(int id, bool next = false, bool previous = false)
        {
            var cachedGallery = AndroidCacheProvider.Current.GetItem("gallery",
                    GetItemKey(id, previous, next), () =>
                    {
                        var result = JsonValue.Parse(DownloadString(string.Format("api/GetGallery/{0}?previous={1}&next={2}", id, previous, next)));
                        var gallery = new Gallery();
                        FillGallery(gallery, result as JsonObject);

                        // Previous and Next galleries are built only when the response includes
                        // them.
                        if (result["previous"] != null)
                        {
                            gallery.Previous = new Gallery();
                            FillGallery(gallery.Previous, result["previous"] as JsonObject);
                        }

                        if (result["next"] != null)
                        {
                            gallery.Next = new Gallery();
                            FillGallery(gallery.Next, result["next"] as JsonObject);
                        }

                        return gallery;
                    },
                    defaultValue: defaultGallery,
                    duration: CacheDuration.Long);

            return cachedGallery;
        }

        public static List<Content> GetTopGalleries(int? id)
        {
            return GetTopContent("GetTopGalleries", id);
        }

        /// <summary>
        /// The cache key prefix "galleries" keeps these pages apart from the article pages of the
        /// same category id.
        /// </summary>
        public static LatestContentsBase<ContentExtended> GetGalleriesByCategory(int categoryId, DateTime date)
        {
            return AndroidCacheProvider.Current.GetLatestContent<ContentExtended>("galleries" + categoryId.ToString(), date, 50, operation: time =>
                    {
                        var services = DownloadString(string.Format("api/GetGalleriesByCategory/{0}?date={1}", categoryId, FormatDateTime(time)));
                        return PZContentFromArray(JsonValue.Parse(services) as JsonArray);
                    },
                    defaultValue: new LatestContentsBase<ContentExtended>(),
                    duration: CacheDuration.Normal);
        }

        public static Dictionary<int, string> GetMultimediaCategories()
        {
            return GetCategories("GetMultimediaCategories");
        }

        /// <summary>
        /// Lazily loads the multimedia asset template with jQuery inlined, once per process.
        /// </summary>
        private static string MultimediaTemplate
        {
            get
            {
                if (multimediaTemplate == null)
                {
                    using (var assetReader = new StreamReader(app.Assets.Open("MultimediaTemplate.html")))
                    {
                        multimediaTemplate = assetReader.ReadToEnd();
                        multimediaTemplate = multimediaTemplate.Replace("{jquery}", JQueryTemplate);
                    }
                }

                return multimediaTemplate;
            }
        }

        /// <summary>
        /// Latest multimedia item with a short cache duration. defaultMultimedia is the fallback.
        /// </summary>
        public static Multimedia GetLatestMultimedia()
        {
            var latestMultimedia = AndroidCacheProvider.Current.GetItem("latestmultimedia",
                operation: () =>
                {
                    var result = JsonValue.Parse(DownloadString("api/GetLatestMultimedia"));
                    var multimedia = new Multimedia();
                    FillMultimedia(multimedia, result as JsonObject);

                    return multimedia;
                },
                defaultValue: defaultMultimedia,
                duration: CacheDuration.Short);

            return latestMultimedia;
        }

        /// <summary>
        /// Uses the region "multimediaitem", so single items never share keys with the
        /// "multimedia"+categoryId list entries.
        /// </summary>
        public static Multimedia GetMultimedia(int id, bool next = false, bool previous = false)
        {
            var cachedMultimedia = AndroidCacheProvider.Current.GetItem("multimediaitem",
                    GetItemKey(id, previous, next), () =>
                    {
                        var result = JsonValue.Parse(DownloadString(string.Format("api/GetMultimedia/{0}?previous={1}&next={2}", id, previous, next)));
                        var multimedia = new Multimedia();
                        FillMultimedia(multimedia, result as JsonObject);

                        // The neighbouring items are populated only when present in the response.
                        if (result["previous"] != null)
                        {
                            multimedia.Previous = new Multimedia();
                            FillMultimedia(multimedia.Previous, result["previous"] as JsonObject);
                        }

                        if (result["next"] != null)
                        {
                            multimedia.Next = new Multimedia();
                            FillMultimedia(multimedia.Next, result["next"] as JsonObject);
                        }

                        return multimedia;
                    },
                    defaultValue: defaultMultimedia,
                    duration: CacheDuration.Long);

            return cachedMultimedia;
        }

        public static List<Content> GetTopMultimedia(int? id)
        {
            return GetTopContent("GetTopMultimedia", id);
        }

        /// <summary>
        /// Paged list per category, cached under "multimedia" plus the category id.
        /// </summary>
        public static LatestContentsBase<ContentExtended> GetMultimediaByCategory(int categoryId, DateTime date)
        {
            return AndroidCacheProvider.Current.GetLatestContent<ContentExtended>("multimedia" + categoryId.ToString(), date, 50, operation: time =>
            {
                var services = DownloadString(string.Format("api/GetMultimediaByCategory/{0}?date={1}", categoryId, FormatDateTime(time)));
                return PZContentFromArray(JsonValue.Parse(services) as JsonArray);
            },
            defaultValue: new LatestContentsBase<ContentExtended>(),
            duration: CacheDuration.Normal);
        }

        /// <summary>
        /// Comment listing, paged by date, under the single key "comments".
        /// </summary>
        public static LatestContentsBase<ContentExtended> GetComments(DateTime date)
        {
            return AndroidCacheProvider.Current.GetLatestContent<ContentExtended>("comments", date, 50, operation: time =>
            {
                var services = DownloadString(string.Format("api/GetComments?date={0}", FormatDateTime(time)));
                return PZContentFromArray(JsonValue.Parse(services) as JsonArray);
            },
            defaultValue: new LatestContentsBase<ContentExtended>(),
            duration: CacheDuration.Normal);
        }

        public static Dictionary<int, string> GetMagazineCategories()
        {
            return GetCategories("GetMagazineCategories");
        }

        /// <summary>
        /// id defaults to null, unlike the other GetTop… wrappers, which require it.
        /// </summary>
        public static List<Content> GetTopMagazineArticles(int? id = null)
        {
            return GetTopContent("GetTopMagazineArticles", id);
        }

        /// <summary>
        /// Typeface built from the assets on first access. It needs app to be registered.
        /// </summary>
        public static Typeface DefaultFont
        {
            get
            {
                if (defaultFont == null)
                {
                    defaultFont = Typeface.CreateFromAsset(app.Assets, "fonts/impact.ttf");
                }

                return defaultFont;
            }
        }

        /// <summary>
        /// Separate lazily created body-text typeface, with the same precondition as DefaultFont.
        /// </summary>
        public static Typeface ArticleFont
        {
            get
            {
                if (articleFont == null)
                {
                    articleFont = Typeface.CreateFromAsset(app.Assets, "fonts/FRABK.TTF");
                }

                return articleFont;
            }
        }

        /// <summary>
        /// Polish month names in the genitive form used after a day number. Keyed by month 1–12 as
        /// a byte.
        /// </summary>
        private static Dictionary<byte, string> months = new Dictionary<byte, string>
            {
                {1, "stycznia"},
                {2, "lutego"},
                {3, "marca"},
                {4, "kwietnia"},
                {5, "maja"},
                {6, "czerwca"},
                {7, "lipca"},
                {8, "sierpnia"},
                {9, "września"},
                {10, "października"},
                {11, "listopada"},
                {12, "grudnia"}
            };

        /// <summary>
        /// Polish weekday names, one per DayOfWeek value, used by CurrentDateFormatted.
        /// </summary>
        private static Dictionary<DayOfWeek, string> weekDays = new Dictionary<DayOfWeek, string>
            {
                {DayOfWeek.Monday, "poniedziałek"},
                {DayOfWeek.Tuesday, "wtorek"},
                {DayOfWeek.Wednesday, "środa"},
                {DayOfWeek.Thursday, "czwartek"},
                {DayOfWeek.Friday, "piątek"},
                {DayOfWeek.Saturday, "sobota"},
                {DayOfWeek.Sunday, "niedziela"}
            };

        /// <summary>
        /// Register a context when started
        /// </summary>
        public static void Register(Context activityBase)
        {
            // The receivers are registered on the application context only once, so repeated calls
            // from several activities do not stack duplicate receivers.
            if (firstRun)
            {
                firstRun = false;

                // Runs before anything else so that cacheDir is set before any cache file access.
                SetupCacheDirectory(activityBase);
                
                var updateDirectoryFilter = new IntentFilter();
                updateDirectoryFilter.AddAction("android.intent.action.MEDIA_MOUNTED");
                updateDirectoryFilter.AddAction("android.intent.action.MEDIA_REMOVED");

                // Re-evaluates the cache directory whenever external storage is mounted or
                // removed.
                activityBase.ApplicationContext.RegisterReceiver(new SDCardBroadcastReceiver(), updateDirectoryFilter);

                var networkFilter = new IntentFilter();
                networkFilter.AddAction("android.net.conn.CONNECTIVITY_CHANGE");
                // Keeps NetworkConnected in step with connectivity broadcasts after the initial
                // check below.
                activityBase.ApplicationContext.RegisterReceiver(new NetworkBroadcastReceiver(), networkFilter);

                SetupNetworkConnection(activityBase);
            }

            // Assigned on every call, so asset reads use the most recently registered context.
            app = activityBase;
        }

        /// <summary>
        /// Setup network connection status base on device connectivity
        /// </summary>
        private static void SetupNetworkConnection(Context context)
        {
            var cm = context.GetSystemService(Context.ConnectivityService) as ConnectivityManager;
            var info = cm.ActiveNetworkInfo;

            // True only when an active network exists and reports itself connected. No active
            // network counts as offline.
            NetworkConnected = (info != null) && (info.IsConnected);
        }

        /// <summary>
        /// When EXTERNAL_STORAGE is available, the cache directory will be externa. Otherwise app cache directory will be used
        /// </summary>
        private static void SetupCacheDirectory(Context context)
        {
            // Prefers external storage when it is mounted. Otherwise it falls back to the internal
            // app cache, so cacheDir moves when the SD card state changes.
            if (Android.OS.Environment.ExternalStorageState.Equals(Android.OS.Environment.MediaMounted))
            {
                cacheDir = context.ExternalCacheDir;
            }
            else
            {
               cacheDir = context.CacheDir;
            }
        }

        /// <summary>
        /// Check if network connection is availeble
        /// </summary>
        public static bool NetworkConnected { get; private set; }

        #endregion

        #region Cache Provider

        /// <summary>
        /// Returns free space available in current cache directory
        /// </summary>
        public static long GetFreeSpace()
        {
            // Measures the volume that holds the current cache directory.
            var stat = new StatFs(cacheDir.AbsolutePath);
            // Both factors are widened to long before multiplying. For example, 1,000,000 blocks
            // of 4,096 bytes gives 4,096,000,000, which exceeds int.MaxValue.
            return ((long)stat.AvailableBlocks) * ((long)stat.BlockSize);
        }

        /// <summary>
        /// Writes content to a cache file
        /// </summary>
        /// <param name="fileName">Cache file to write</param>
        /// <param name="contents">File contents</param>
        public static void WriteFile(string fileName, byte[] contents)
        {
            // Open file for writing and write contents
            var fileHandle = new Java.IO.File(cacheDir, fileName);

            // append is false, so an existing file is truncated and replaced, not extended.
            using (var stream = new FileOutputStream(fileHandle, false))
            {
                stream.Write(contents);
            }
        }

        /// <summary>
        /// Returns date when specific file was stored
        /// </summary>
        /// <returns>Returns file date or NULL when file doesn't exists</returns>
        public static DateTime? GetFileDate(string fileName)
        {
            var fileHandle = new Java.IO.File(cacheDir, fileName);
            // LastModified returns 0 for a missing file, which is mapped to null below.
            var result = fileHandle.LastModified();

            if (result == 0)
                return null;
            
            // Adds the milliseconds since the Unix epoch to a base with unspecified kind.
            // ToLocalTime treats that base as UTC and converts it to device time.
            return (new DateTime(1970, 1, 1)).AddMilliseconds(result).ToLocalTime();
        }

        /// <summary>
        /// Get all existing cache files
        /// </summary>
        public static IEnumerable<string> GetAllFiles()
        {
            // Returns bare file names relative to cacheDir, not full paths.
            return cacheDir.List();
        }

        /// <summary>
        /// Deletes specified cache file
        /// </summary>
        public static void DeleteFile(string fileName)
        {
            var fileHandle = new Java.IO.File(cacheDir, fileName);
            // The boolean result of Delete is ignored, so a missing file produces no error.
            fileHandle.Delete();
        }

        /// <summary>
        /// Reads current version of specified cache file
        /// </summary>
        public static byte[] ReadFile(string fileName)
        {
            var fileHandle = new Java.IO.File(cacheDir, fileName);
            // The buffer is sized to the file's current length, so a zero-length or missing file
            // yields an empty array.
            var result = new byte[fileHandle.Length()];

            using (var stream = new FileInputStream(fileHandle))
            {
                // A single Read call fills the buffer.
                stream.Read(result);
            }

            return result;
        }

        /// <summary>
        /// Returns file absolute path
        /// </summary>
        public static string GetFilePath(string fileName)
        {
            // Returns the path under the current cacheDir, whether or not the file exists.
            var fileHandle = new Java.IO.File(cacheDir, fileName);
            return fileHandle.AbsolutePath;
        }

        #endregion

        public static string CurrentDateFormatted
        {
            get
            {
                var dt = DateTime.Now;
                // Produces weekday, day, genitive month name and year, followed by "r.", from the
                // device's current local time.
                return string.Format("{0}, {1} {2} {3} r.", weekDays[dt.DayOfWeek], dt.Day, months[(byte)dt.Month], dt.Year);
            }
        }

        public static string GetContentDateFormatted(DateTime publishDate)
        {
            // Zero-pads day, month, hour and minute. For example, day 5, month 3, 9:07 gives
            // "05.03.<year>, godz. 09:07".
            return string.Format("{0:D2}.{1:D2}.{2}, godz. {3:D2}:{4:D2}", publishDate.Day, publishDate.Month, publishDate.Year, publishDate.Hour, publishDate.Minute);
        }

        /// <summary>
        /// Plain byte triple marked Serializable. Instances of it are what the category colour
        /// table hands to the cache.
        /// </summary>
        [Serializable]
        public struct PZColor
        {
            private byte r;
            private byte g;
            private byte b;

            public PZColor(byte r, byte g, byte b)
            {
                this.r = r;
                this.g = g;
                this.b = b;
            }

            public Android.Graphics.Color ToAndroidColor()
            {
                // Converts the stored components to an Android colour. No alpha is passed.
                return new Android.Graphics.Color(r, g, b);
            }
        }

        /// <summary>
        /// Broadcast receiver used to redetect cache directory when the external storage will become available
        /// </summary>
        public class SDCardBroadcastReceiver : BroadcastReceiver
        {
            /// <summary>
            /// Re-runs directory selection on the registered storage broadcasts, so later cache
            /// file calls follow the new location.
            /// </summary>
            public override void OnReceive(Context context, Intent intent)
            {
                SetupCacheDirectory(context);
            }
        }

        /// <summary>
        /// Broadcast receiver used to redetect connectivity status when it changes
        /// </summary>
        public class NetworkBroadcastReceiver : BroadcastReceiver
        {
            /// <summary>
            /// Refreshes NetworkConnected on every connectivity change broadcast.
            /// </summary>
            public override void OnReceive(Context context, Intent intent)
            {
                SetupNetworkConnection(context);
            }
        }
    }
}
