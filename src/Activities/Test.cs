/*
 * Screen that shows an ImageSwitcher and, through two helper methods, calls AppLogic data getters
 * in bulk. OnCreate inflates the layout, has the switcher build its image views through MakeView,
 * and adds a click handler that steps the field i through 0, 1 and 2 to pick one of three remote
 * images. TestApi and TestCache put lambdas in a list and then call them in order on the calling
 * thread. Each getter therefore runs only after the one before it returns, and an exception thrown
 * by any of them stops the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using DorviRen.Logic;
using Android.Views.Animations;

namespace DorviRen.Activities {
    [Activity (Label = "Testujemy")]
	public class Test: ActivityBase, ViewSwitcher.IViewFactory {
        /// <summary>
        /// Index of the image chosen by the last click. It starts at 0 while the switcher still
        /// shows the add icon set in OnCreate.
        /// </summary>
        private int i = 0;

        /// <summary>
        /// Calls the AppLogic getters for articles, galleries, multimedia, comments, magazine
        /// content, events and static pages with fixed ids and dates, and discards every result.
        /// </summary>
        private void TestApi() {

            var tests = new List<Action>();

            tests.Add(() => { AppLogic.GetArticleCategories(); } );

            tests.Add(() => { AppLogic.GetHomeTopArticles(); });
            tests.Add(() => { AppLogic.GetArticlesByCategories(); });
            tests.Add(() => { AppLogic.GetLatestArticle(); });
            tests.Add(() => { AppLogic.GetArticle(4840, true, true); });
            tests.Add(() => { AppLogic.GetTopArticles(4840); });
            tests.Add(() => { AppLogic.GetArticlesByCategory(5, DateTime.Now); });
            tests.Add(() => { AppLogic.GetPromotedArticles(); });


            tests.Add(() => { AppLogic.GetGalleryCategories(); });
            tests.Add(() => { AppLogic.GetLatestGallery(); });
            tests.Add(() => { AppLogic.GetGallery(18, true, true); });
            tests.Add(() => { AppLogic.GetTopGalleries(18); });
            tests.Add(() => { AppLogic.GetGalleries(); });
            tests.Add(() => { AppLogic.GetGalleriesByCategory(1, DateTime.Now); });

            tests.Add(() => { AppLogic.GetMultimediaCategories(); });
            tests.Add(() => { AppLogic.GetHomeTopMultimedia(); });
            tests.Add(() => { AppLogic.GetMultimediaByCategories(); });
            tests.Add(() => { AppLogic.GetLatestMultimedia(); });
            tests.Add(() => { AppLogic.GetMultimedia(71, true, true); });
            tests.Add(() => { AppLogic.GetTopMultimedia(71); });
            tests.Add(() => { AppLogic.GetMultimediaByCategory(1, DateTime.Now); });



            tests.Add(() => { AppLogic.GetTopComments(); });
            tests.Add(() => { AppLogic.GetComments(DateTime.Now); });

            tests.Add(() => { AppLogic.GetMagazineCategories(); });
            tests.Add(() => { AppLogic.GetTopMagazineArticles(); });
            tests.Add(() => { AppLogic.GetMagazineArticlesByCategories(); });
            // The same getter runs three times: one id with two different code strings, then a
            // different id with the first string.
            tests.Add(() => { AppLogic.GetMagazineArticle(4866, "XEOx"); });
            tests.Add(() => { AppLogic.GetMagazineArticle(4866, "XEOx2"); });
            tests.Add(() => { AppLogic.GetMagazineArticle(48662, "XEOx"); });
            tests.Add(() => { AppLogic.GetTopMagazineArticles(4866); });
            tests.Add(() => { AppLogic.GetMagazineArticlesByCategory(14, DateTime.Now); });


            tests.Add(() => { AppLogic.GetPromotedMagazineArticles(); });

            tests.Add(() => { AppLogic.GetEventDaysByMonth(DateTime.Now); });
            // Passes a fixed date, unlike the other date-taking calls here, which use
            // DateTime.Now.
            tests.Add(() => { AppLogic.GetEventsByDay(new DateTime(2012, 9, 1)); });
            tests.Add(() => { AppLogic.GetEvent(23); });
            tests.Add(() => { AppLogic.GetUpcommingEvents(); });

            tests.Add(() => { AppLogic.GetMagazineAccessCodeLocationDescription(); });
            tests.Add(() => { AppLogic.GetMagazineStaticPageHeader(); });
            tests.Add(() => { AppLogic.GetMagazineStaticPageContent(1); });


            // The lambdas run only here, synchronously and in the order they were added.
            foreach (var test in tests) {
                test();
            }

        }

        /// <summary>
        /// Calls a smaller set of getters once each and then repeats the article-category fetch, so
        /// the later calls ask for data that earlier calls already requested. Results are discarded
        /// apart from the categories used below.
        /// </summary>
        private void TestCache() {
            var tests = new List<Action>();

            tests.Add(() => { AppLogic.GetArticleCategories(); });
            tests.Add(() => { AppLogic.GetLatestArticle(); });
            tests.Add(() => { AppLogic.GetArticle(4840, true, true); });
            tests.Add(() => { AppLogic.GetArticlesByCategory(5, DateTime.Now); });


            tests.Add(() => { AppLogic.GetGalleryCategories(); });
            tests.Add(() => { AppLogic.GetLatestGallery(); });
            tests.Add(() => { AppLogic.GetGallery(18, true, true); });
            tests.Add(() => { AppLogic.GetGalleriesByCategory(1, DateTime.Now); });


            tests.Add(() => { AppLogic.GetMultimediaCategories(); });
            tests.Add(() => { AppLogic.GetLatestMultimedia(); });
            tests.Add(() => { AppLogic.GetMultimedia(71, true, true); });
            tests.Add(() => { AppLogic.GetMultimediaByCategory(1, DateTime.Now); });


            tests.Add(() => { AppLogic.GetComments(DateTime.Now); });


            foreach (var test in tests) {
                test();
            }


            // This loop's i is a local that hides the field i, so the switcher's image index is
            // left untouched.
            for (int i = 0; i < 10; i++) {
                AppLogic.GetArticleCategories();
            }

            // First() throws InvalidOperationException if no categories come back, so the four
            // calls below need at least one.
            var categories = AppLogic.GetArticleCategories();


            // The dates step forward for one category key: 700, then 200, then 100 days back, and
            // finally now.
            AppLogic.GetArticlesByCategory(categories.First().Key, DateTime.Now.AddDays(-700));
            AppLogic.GetArticlesByCategory(categories.First().Key, DateTime.Now.AddDays(-200));
            AppLogic.GetArticlesByCategory(categories.First().Key, DateTime.Now.AddDays(-100));
            AppLogic.GetArticlesByCategory(categories.First().Key, DateTime.Now);


        }


        /// <summary>
        /// Set in OnCreate and read by the click handler.
        /// </summary>
        ImageSwitcher switcher;
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			// The layout must be set before FindViewById runs, since that call searches the
			// inflated view tree for the switcher.
			SetContentView (Resource.Layout.test_screen);


         
            switcher = FindViewById<ImageSwitcher>(Resource.Id.test_switcher);
            // SetFactory makes the switcher call MakeView to create its child views. It must come
            // before SetImageResource, which draws into one of those children.
            switcher.SetFactory(this);
            // On every image change the new image slides in from the left while the old one slides
            // out to the right.
            switcher.InAnimation = AnimationUtils.LoadAnimation(this, Android.Resource.Animation.SlideInLeft);
            switcher.OutAnimation = AnimationUtils.LoadAnimation(this, Android.Resource.Animation.SlideOutRight);
            switcher.SetImageResource(Resource.Drawable.add_icon);

            switcher.Click += (sender, e) => {

                // Advances 0→1→2→0. The first click gives 1 and shows the second address; the
                // third click wraps to 0 and shows the first.
                i = (i + 1) % 3;

                switch (i) {
                    case 0:
                        // Each click fetches its drawable inside the handler itself and passes
                        // 500, 500 through to UIHelper.
                        switcher.SetImageDrawable(UIHelper.GetDrawable("http://media.example/AppData/Gallery/137.png", 500, 500));
                        break;
                    case 1:
                        switcher.SetImageDrawable(UIHelper.GetDrawable("http://media.example/AppData/Gallery/125.png", 500,500));
                        break;
                    case 2:
                        switcher.SetImageDrawable(UIHelper.GetDrawable("http://media.example/AppData/Gallery/157.png", 500,500));
                        break;
                    
                }
            };

		}

        /// <summary>
        /// Called by the switcher for each child view it needs. Every call returns a new ImageView.
        /// </summary>
        public View MakeView()
        {
            var imageView = new ImageView(this);
            // FitCenter keeps the image's aspect ratio, so the background colour set below fills
            // any space the image leaves free.
            imageView.SetScaleType(ImageView.ScaleType.FitCenter);
            imageView.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.FillParent, 
            FrameLayout.LayoutParams.MatchParent);

            // The three-argument Color is fully opaque, with RGB values 211, 1 and 30.
            imageView.SetBackgroundColor(new Color(211,1,30));


            return imageView;
        }
    }

   
}
