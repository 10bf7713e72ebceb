using System;
using System.IO;
using System.Net;
using Android.Views;
using Android.Views.Animations;
using Android.Webkit;
using Android.Widget;
using DorviRen.Logic;
using Launcher;
using Xunit;

namespace DorviRen.Tests
{
    /// <summary>
    /// The jobs of Index and Test as a user runs them: the launcher starts the activity, as Android does, against
    /// the news portal's stand-in, and each test asserts what the screen holds afterwards.
    /// </summary>
    [Collection("app")]
    public class ScreenTests
    {
        private Device device = new Device();

        public ScreenTests(Portal portal)
        {
        }

        private string Start()
        {
            this.device.Start();
            return this.device.Screen();
        }

        private string Html(string webView)
        {
            return this.device.Activity.FindViewById<WebView>(this.device.Activity.Resources.GetIdentifier(webView, "id", null)).Html;
        }

        private Gallery Strip(string list, int row)
        {
            return (Gallery)this.device.Find<ListView>(list).GetChildAt(row).FindViewById<View>(Resource.Id.categories_gallery);
        }

        private float ShadowPosition()
        {
            return ((TranslateAnimation)this.device.Find<View>("shadow").Animation).ToXDelta;
        }

        /// <summary>Index's and Test's screens are built from their layouts, with every view the code looks up.</summary>
        [Fact]
        public void LayoutsHoldEveryViewTheCodeLooksUp()
        {
            var index = this.device.Start();
            var views = new object[]
            {
                typeof(ImageView), Resource.Id.press_image, typeof(ImageView), Resource.Id.camera_image, typeof(ImageView), Resource.Id.video_image,
                typeof(View), Resource.Id.shadow, typeof(TextView), Resource.Id.current_date, typeof(ProgressBar), Resource.Id.background_progress,
                typeof(ViewFlipper), Resource.Id.viewFlipper, typeof(ListView), Resource.Id.article_categories, typeof(WebView), Resource.Id.article_webview,
                typeof(ListView), Resource.Id.gallery_categories, typeof(WebView), Resource.Id.gallery_webview, typeof(GridView), Resource.Id.galleries,
                typeof(ImageSwitcher), Resource.Id.switcher, typeof(Gallery), Resource.Id.gallery, typeof(ListView), Resource.Id.multimedia_categories,
                typeof(WebView), Resource.Id.multimedia_webview, typeof(TextView), Resource.Id.home_this_category_text,
                typeof(View), Resource.Id.home_category_underline, typeof(Gallery), Resource.Id.categories_gallery,
                typeof(ImageView), Resource.Id.CoverImage, typeof(TextView), Resource.Id.TitleText
            };

            for (int i = 0; i < views.Length; i += 2)
            {
                Assert.IsType((Type)views[i], index.FindViewById<View>((int)views[i + 1]));
            }

            Assert.IsType<ImageSwitcher>(this.device.Start("Test").FindViewById<View>(Resource.Id.test_switcher));
        }

        /// <summary>Start: today's date, the latest article with its images cached, the categories and their articles.</summary>
        [Fact]
        public void StartShowsDateLatestArticleAndCategories()
        {
            var screen = this.Start();

            Assert.Contains("TextView #current_date \"" + AppLogic.CurrentDateFormatted + "\"", screen);
            Assert.Contains("WebView #article_webview title=\"Sport: kolejka 1\" img=file://", screen);
            Assert.Contains("TextView #home_this_category_text \"kraj\" color=#D3011E", screen);
            Assert.Contains("TextView #home_this_category_text \"świat\" color=#047BBC", screen);
            Assert.Contains("TextView #TitleText \"Nowy most otwarty\"", screen);
            Assert.DoesNotContain("#background_progress", screen);
        }

        /// <summary>The section icons show articles, galleries and videos, and the shadow moves under the icon.</summary>
        [Fact]
        public void IconsChangeSection()
        {
            this.Start();

            Assert.Contains("ListView #gallery_categories", this.device.Execute("tap camera_image"));
            var underCamera = this.ShadowPosition();
            Assert.Contains("ListView #multimedia_categories", this.device.Execute("tap video_image"));
            Assert.True(this.ShadowPosition() > underCamera);
            Assert.Contains("ListView #article_categories", this.device.Execute("tap press_image"));
            Assert.True(this.ShadowPosition() < underCamera);
        }

        /// <summary>A picked article is loaded and its label takes the category's colour, also when rendered again; the one before goes black.</summary>
        [Fact]
        public void PickingArticleLoadsAndHighlightsIt()
        {
            this.Start();
            this.device.Execute("pick article_categories 0 1");
            var screen = this.device.Execute("pick article_categories 1 0");

            Assert.Contains("WebView #article_webview title=\"Szczyt w Brukseli\"", screen);
            Assert.Contains("TextView #TitleText \"Szczyt w Brukseli\" bg=#047BBC", screen);
            Assert.Contains("TextView #TitleText \"Budżet miasta\" bg=#000000", screen);

            var strip = this.Strip("article_categories", 1);
            View again = null;
            this.device.RunUi(() => again = strip.RawAdapter.GetView(0, null, strip));
            Assert.Equal("#047BBC", again.FindViewById<TextView>(Resource.Id.TitleText).BackgroundColor.ToString());
        }

        /// <summary>Near the end of a strip, its older articles are appended and the strip is told; after a failed load a later one runs.</summary>
        [Fact]
        public void StripAppendsOlderArticlesNearItsEnd()
        {
            this.Start();
            var strip = this.Strip("article_categories", 2);
            Assert.Equal(50, strip.Count);

            var proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", 1);
            try
            {
                this.device.RunUi(() => strip.RawAdapter.GetView(45, null, strip));
                this.device.Settle();
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
            }
            Assert.Equal(50, strip.Count);
            this.device.RunUi(() => strip.RawAdapter.GetView(45, null, strip));
            this.device.Settle();

            Assert.Equal(61, strip.Count);
        }

        /// <summary>The latest gallery at start, strips of galleries alone; a gallery picked in a strip loads its description and grid.</summary>
        [Fact]
        public void GalleriesShowLatestAndPicked()
        {
            this.Start();
            Assert.Contains("Otwarcie mostu", this.Html("gallery_webview"));

            this.device.Execute("tap camera_image");
            Assert.Equal(4, this.Strip("gallery_categories", 0).RawAdapter.Count);
            var screen = this.device.Execute("pick gallery_categories 0 1");

            Assert.Contains("Zdjęcia z nocy", this.Html("gallery_webview"));
            Assert.Contains("GridView #galleries items=3/3", screen);
        }

        /// <summary>Gallery details: the clicked image large, flings to the next and previous with wrapping, up goes back.</summary>
        [Fact]
        public void GalleryDetailsFlingThroughImages()
        {
            this.Start();
            this.device.Execute("tap camera_image");

            var screen = this.device.Execute("item galleries 1");
            Assert.Contains("ImageSwitcher #switcher image=800x600", screen);
            Assert.Contains("Gallery #gallery items=3/3 selected=1", screen);
            Assert.Contains("selected=2", this.device.Execute("fling switcher -2000 0"));
            Assert.Contains("selected=0", this.device.Execute("fling switcher -2000 0"));
            Assert.Contains("selected=2", this.device.Execute("fling switcher 2000 0"));
            Assert.Contains("GridView #galleries", this.device.Execute("fling switcher 0 -2000"));
        }

        /// <summary>The latest video at start, strips of videos alone; a video picked in a strip is loaded.</summary>
        [Fact]
        public void VideosShowLatestAndPicked()
        {
            this.Start();
            Assert.Contains("most72", this.Html("multimedia_webview"));

            this.device.Execute("tap video_image");
            Assert.Equal(3, this.Strip("multimedia_categories", 0).RawAdapter.Count);
            var screen = this.device.Execute("pick multimedia_categories 0 1");

            Assert.Contains("WebView #multimedia_webview title=\"Spacer po rynku\"", screen);
        }

        /// <summary>The menu clears the cache folder and flips the prefetch, whose choice lasts to the next start.</summary>
        [Fact]
        public void MenuClearsCacheAndTogglesPrefetch()
        {
            this.Start();
            this.device.Execute("menu clear_cache");
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(AppLogic.GetFilePath("x"))));

            this.device.Execute("menu toggle_scheduler");
            Assert.Contains("menu toggle_scheduler \"Włącz wstępne pobieranie\" icon=17301540", this.device.Execute("menu"));

            this.device = new Device();
            this.Start();
            Assert.Contains("\"Włącz wstępne pobieranie\"", this.device.Execute("menu"));
            Assert.False(File.Exists(AppLogic.GetFilePath("gallery18")));

            this.device.Execute("menu toggle_scheduler");
            Assert.Contains("menu toggle_scheduler \"Wyłącz wstępne pobieranie\" icon=17301539", this.device.Execute("menu"));
        }

        /// <summary>Prefetch at start drops entries older than 30 days and fetches the last 30 days' items.</summary>
        [Fact]
        public void PrefetchRenewsTheCache()
        {
            this.Start();
            this.device.Execute("menu clear_cache");
            AppLogic.WriteFile("old", new byte[] { 1 });
            File.SetLastWriteTime(AppLogic.GetFilePath("old"), DateTime.Now.AddDays(-31));

            this.Start();

            Assert.False(File.Exists(AppLogic.GetFilePath("old")));
            Assert.True(File.Exists(AppLogic.GetFilePath("gallery18")));
            Assert.True(File.Exists(AppLogic.GetFilePath("article4840")));
            Assert.True(File.Exists(AppLogic.GetFilePath("multimediaitem71")));
            Assert.False(File.Exists(AppLogic.GetFilePath("article4853")));
        }

        /// <summary>Offline, a pick comes from the cache or shows the default text; without storage the cache moves inside.</summary>
        [Fact]
        public void OfflineServesCacheAndDefaults()
        {
            this.Start();
            this.device.Execute("menu clear_cache");
            this.device.Execute("pick article_categories 0 1");
            try
            {
                this.device.Execute("network off");
                Assert.Contains("title=\"Budżet miasta\"", this.device.Execute("pick article_categories 0 1"));

                this.device.Execute("pick article_categories 1 0");
                Assert.Contains("Z powodu braku połączenia internetowego", this.Html("article_webview"));

                this.device.Execute("storage off");
                Assert.Equal(Path.Combine(this.device.Activity.CacheDir.AbsolutePath, "x"), AppLogic.GetFilePath("x"));
            }
            finally
            {
                this.device.Execute("network on");
                this.device.Execute("storage on");
            }
        }

        /// <summary>The test screen starts on add_icon and each tap shows the next of the three images, in turn.</summary>
        [Fact]
        public void TestScreenCyclesImages()
        {
            this.device.Start("Test");

            Assert.Contains("ImageSwitcher #test_switcher image=add_icon", this.device.Screen());
            Assert.Contains("image=800x600", this.device.Execute("tap test_switcher"));
            Assert.Contains("image=640x480", this.device.Execute("tap test_switcher"));
            Assert.Contains("image=1024x768", this.device.Execute("tap test_switcher"));
            Assert.Contains("image=800x600", this.device.Execute("tap test_switcher"));
        }
    }
}
