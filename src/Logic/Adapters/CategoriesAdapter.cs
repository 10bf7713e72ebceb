/*
 * Feeds a list with one row per category: a header with the lowercased name and an underline in
 * the category colour, above a horizontal Gallery whose items load in the background. Each row is
 * inflated once per position and kept in viewCache, and later GetView calls return it and ignore
 * convertView. The item fetch is queued on AsyncExecutor at high priority. Once it finishes, the
 * click handler and CategoryItemsAdapter are attached on the UI thread. An item click passes the
 * item id and its title view to categoryChanged and then tints that view.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Widget;
using DorviRen.Entities;
using Android.Views;
using Android.App;
using Android.Util;
using DorviRen.Logic;

namespace DorviRen.Logic.Adapters {
	public class CategoriesAdapter : BaseAdapter<KeyValuePair<int, string>> {

		private KeyValuePair<int, string>[] categories;
        private Activity activity;
        private Action<int, View> categoryChanged;
        private Func<int, DateTime, LatestContentsBase<ContentExtended>> categoryItemsGetter;
        private Func<int, bool> selectedChecker;
        /// <summary>
        /// Keyed by list position. A row stays cached for the adapter's lifetime, so its items load
        /// only once.
        /// </summary>
        private Dictionary<int, LinearLayout> viewCache = new Dictionary<int,LinearLayout>();
        

		public CategoriesAdapter (Activity activity, KeyValuePair<int, string>[] categories, Action<int, View> categoryChanged, Func<int, bool> selectedChecker, Func<int, DateTime, LatestContentsBase<ContentExtended>> categoryItemsGetter)
		{
			this.categories = categories;
            this.activity = activity;
            this.categoryChanged = categoryChanged;
            this.categoryItemsGetter = categoryItemsGetter;
            this.selectedChecker = selectedChecker;

            // halfGalleryWidth is static, so only the first adapter created measures the display.
            // For example, a width of 1080 px gives 180 by integer division.
            if (halfGalleryWidth == null) { 
                
                
                var metrics = new DisplayMetrics();
                this.activity.WindowManager.DefaultDisplay.GetMetrics(metrics);

                halfGalleryWidth = metrics.WidthPixels / 6;
                
                
            
            }
            
        } 

		#region implemented abstract members of BaseAdapter
		public override KeyValuePair<int, string> this [int position] {
			get {
				return categories[position];
			}
		}

		public override int Count {
			get {
				return categories.Length;
			}
		}

		#endregion
        
		/// <summary>
		/// Uses the category key as the row id, not the position: key 5 gives id 5.
		/// </summary>
		public override long GetItemId (int position)
		{
            return categories[position].Key;
		}

        /// <summary>
        /// Rows can't be clicked or selected as list items; all interaction happens in each row's
        /// gallery.
        /// </summary>
        public override bool IsEnabled(int position) {
            return false;
        }



        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Builds the row only the first time this position is requested.
            if (viewCache.ContainsKey(position) == false)
            {

                var categoryData = categories[position];
                var categoryColor = AppLogic.GetCategoryColor(categoryData.Key);


                var layout = (LinearLayout)activity.LayoutInflater.Inflate(Resource.Layout.home_category_row, parent, false);
                
                var thisCatText = layout.FindViewById<TextView>(Resource.Id.home_this_category_text);
                var underline = layout.FindViewById<View>(Resource.Id.home_category_underline);

                
                // ToLower follows the current culture.
                thisCatText.Text = categoryData.Value.ToLower();
                thisCatText.SetTextColor(categoryColor);
                thisCatText.Typeface = AppLogic.DefaultFont;
                underline.SetBackgroundColor(categoryColor);

                AsyncExecutor.QueueTask(AsyncExecutor.TaskPriority.High, () =>
                {
                    // DateTime.Now is read when the queued task runs, not when the row was
                    // inflated.
                    var categoryItems = categoryItemsGetter(categoryData.Key, DateTime.Now);

                    var gallery = layout.FindViewById<Android.Widget.Gallery>(Resource.Id.categories_gallery);

                
                    // View changes happen on the UI thread, and the handler and adapter are
                    // attached only after the items have loaded.
                    activity.RunOnUiThread(() => {

                        gallery.ItemClick += (sender, e) =>
                        {

                            var contentText = e.View.FindViewById<TextView>(Resource.Id.TitleText);
                            // e.Id is the inner adapter's item id, narrowed to int.
                            categoryChanged(((int)e.Id), contentText);

                            // The handler already runs on the UI thread, where RunOnUiThread runs
                            // the action at once, so the tint is applied straight after
                            // categoryChanged returns.
                            activity.RunOnUiThread(() => {
                                contentText.SetBackgroundColor(categoryColor);

                            });

                        };

                        // The inner adapter receives the category key, the loaded items, the same
                        // getter and checker, and the row colour.
                        gallery.Adapter = new CategoryItemsAdapter(categoryData.Key, categoryItems, categoryItemsGetter, selectedChecker, categoryColor,
                                                             activity);


                        // Position 1 is selected, where the gallery holds more than one item, so the
                        // strip does not open on its first item.
                        if (categoryItems.Contents.Count > 1)
                        {
                            gallery.SetSelection(1);

                        }


                    });
                });
                


                // The row is cached before the task finishes, so it is returned at once and its
                // gallery fills in later.
                viewCache[position] = layout;
            }

            return viewCache[position];

		}

       private static int? halfGalleryWidth = null;
    }
}
