/*
 * Loads recent content item by item. It first clears cache entries dated more than thirty days
 * back. Then, for each gallery, article and multimedia category, it takes the listing from now and
 * fetches each item published within those thirty days, with its images. StartSchedulerTask runs
 * each action at once on the calling thread, so Start blocks until every item is done. An
 * exception in any action escapes Start before onComplete is called.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;

namespace DorviRen.Logic
{
    public class Scheduler
    {
        private Action onComplete;

        /// <summary>
        /// The callback runs once, at the very end of Start; a null one throws only after all the
        /// work is done.
        /// </summary>
        public Scheduler(Action onComplete)
        {
            this.onComplete = onComplete;
        }

        /// <summary>
        /// Declared but not used.
        /// </summary>
        object lockObject = new object();
        int counter = 0;

        private void StartSchedulerTask(Action a)
        {
            a();
        }

        public void Start()
        {
            // One cutoff serves both steps: cache entries dated before it are cleared, and only
            // items published strictly after it are fetched.
            var historyDate = DateTime.Now.AddDays(-30);
            Logic.Cache.AndroidCacheProvider.Current.ClearCache(historyDate);

            foreach(var category in AppLogic.GetGalleryCategories())
            {
                foreach(var gallery in AppLogic.GetGalleriesByCategory(category.Key, DateTime.Now).Contents.Where(g => g.Publish > historyDate))
                {
                    Action a = () =>
                    {
                        UIHelper.GetBitmapData(gallery.ImageUrl);
                        var galleryData = AppLogic.GetGallery(gallery.Id, false, false);
                        // Both the small and the full image of every picture in the gallery are
                        // requested.
                        foreach(var image in galleryData.Images)
                        {
                            UIHelper.GetBitmapData(image.SmallImageUrl);
                            UIHelper.GetBitmapData(image.ImageUrl);
                        }
                        Log.Debug("PZSchedulerService", "Galeria: " + gallery.Id);
                    };
                    StartSchedulerTask(a);
                }
            }

            foreach(var category in AppLogic.GetArticleCategories())
            {
                foreach(var article in AppLogic.GetArticlesByCategory(category.Key, DateTime.Now).Contents.Where(a => a.Publish > historyDate))
                {
                    Action a = () =>
                    {
                        UIHelper.GetBitmapData(article.ImageUrl);
                        AppLogic.GetArticle(article.Id, false, false);
                        Log.Debug("PZSchedulerService", "Artykuł: " + article.Id);
                    };
                    StartSchedulerTask(a);
                }
            }

            foreach(var category in AppLogic.GetMultimediaCategories())
            {
                foreach(var multimedia in AppLogic.GetMultimediaByCategory(category.Key, DateTime.Now).Contents.Where(m => m.Publish > historyDate))
                {
                    Action a = () =>
                    {
                        UIHelper.GetBitmapData(multimedia.ImageUrl);
                        AppLogic.GetMultimedia(multimedia.Id, false, false);
                        Log.Debug("PZSchedulerService", "Film: " + multimedia.Id);
                    };
                    StartSchedulerTask(a);
                }
            }

            onComplete();
        }
    }
}
