/*
 * Serves a growing list of content items to an Android list or gallery view and pages in more as
 * the user nears the end. Whenever an item is read, GetContent checks how close it is to the end
 * of the loaded list and queues LoadData in the background. LoadData asks itemsGetter for items
 * newer than the stored LatestDate and appends them on the UI thread. GetView draws each item as a
 * ContentImage and picks its colour from selectedChecker.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DorviRen.Entities;
using DorviRen.Logic.Controls;

namespace DorviRen.Logic.Adapters
{
	public class CategoryItemsAdapter : BaseAdapter<ContentExtended>
	{
		int id;
		Activity activity;
		LatestContentsBase<ContentExtended> articles;
		/// <summary>
		/// Called with the adapter id and the current LatestDate. It returns the next page and a
		/// new LatestDate.
		/// </summary>
		Func<int, DateTime, LatestContentsBase<ContentExtended>> itemsGetter;
		Func<int, bool> selectedChecker;
		Color color;
		int paddingInPixels;
		/// <summary>
		/// Set while a page load is queued or running, so GetContent queues no second load until
		/// the completion callback clears it.
		/// </summary>
		bool loadingData;

		public CategoryItemsAdapter(
			int id,
			LatestContentsBase<ContentExtended> articles,
			Func<int, DateTime, LatestContentsBase<ContentExtended>> itemsGetter,
			Func<int, bool> selectedChecker,
			Color color,
			Activity activity)
		{
			this.id = id;
			this.activity = activity;
			this.articles = articles;
			this.itemsGetter = itemsGetter;
			this.selectedChecker = selectedChecker;
			// Convert padding in DP to padding in pixels
			float dip = activity.Resources.DisplayMetrics.Density;
			this.color = color;
			// For density 2.0, 10 dp gives (int)(20 + 0.5) = 20 pixels, and adding 5 makes 25.
			this.paddingInPixels = (int)(10.0f * dip + 0.5f) + 5;
		}

		protected System.Collections.Generic.List<ContentExtended> Contents
		{
			get { return this.articles.Contents; }
		}

		protected void LoadData()
		{
			var data = itemsGetter(id, articles.LatestDate);
			// The date advances even when the page is empty.
			articles.LatestDate = data.LatestDate;
			// The gallery reads the list on the UI thread, so a new page is added and announced there.
			if (data.Contents.Count > 0)
			{
				activity.RunOnUiThread(() => { articles.Contents.AddRange(data.Contents); this.NotifyDataSetChanged(); });
			}
		}

		protected ContentExtended GetContent(int position)
		{
			// A load starts once the position is within 10 of the end. With 50 items loaded,
			// position 40 triggers it.
			if ((position + 10) >= Contents.Count && !loadingData)
			{
				loadingData = true;
				// The flag is cleared only after LoadData ends, also when it fails, so the next
				// prefetch can start only then.
				AsyncExecutor.QueueTask(AsyncExecutor.TaskPriority.LoadData, LoadData, () => this.loadingData = false);
			}

			if (position < Contents.Count)
			{
				return Contents[position];
			}

			return null;
		}

		#region implemented abstract members of BaseAdapter

		public override int Count
		{
			get
			{
				return Contents.Count;
			}
		}

		public override ContentExtended this [int position]
		{
			get
			{
				return GetContent(position);
			}
		}

		public override long GetItemId(int position)
		{
			var content = GetContent(position);
			if (content != null)
			{
				return content.Id;
			}
			// Positions past the loaded list have id 0.
			return 0;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			RelativeLayout view = null;
			
			// A position past the end shows the last item instead.
			if (position >= this.Count)
			{
				position = this.Count - 1;
			}
			
			var content = GetContent(position);
			if (convertView == null)
			{
				view = new ContentImage() { 
					Title = content.Title, 
					ImageUrl = content.ImageUrl, 
					BackgroundColor = selectedChecker(content.Id) ? color : ContentImage.DefaultColor 
				}.RenderView(activity, parent);

				view.SetPadding(paddingInPixels, 0, paddingInPixels, 0);
			}
			else
			{
				// A recycled view is redrawn in place and keeps the padding it got when it was
				// created.
				view = (RelativeLayout)convertView;

				new ContentImage() { 
					Title = content.Title, 
					ImageUrl = content.ImageUrl, 
					BackgroundColor = selectedChecker(content.Id) ? color : ContentImage.DefaultColor 
				}.RenderView(view);
			}

			return view;
		}

		#endregion
	}
}
