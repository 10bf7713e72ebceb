using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;

using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;

using DorviRen.Logic.Cache;

namespace DorviRen.Logic
{
	public static class UIHelper
	{
		private static List<BitmapDrawable> bitmapCache = new List<BitmapDrawable>();

		public static String ReplaceUrl(String url)
		{
			return url.Replace("localhost", "10.0.2.2");
		}

		public static Byte[] DownloadBytes(String url)
		{
			using (Java.Net.URL javaUrl = new Java.Net.URL(ReplaceUrl(url)))
			using (Java.Net.URLConnection connection = javaUrl.OpenConnection())
			{
				connection.UseCaches = true;

				using (Android.Runtime.InputStreamInvoker inputStream = new Android.Runtime.InputStreamInvoker(connection.Content as Java.IO.InputStream))
				using (MemoryStream memoryStream = new MemoryStream())
				{
					inputStream.CopyTo(memoryStream);
					return memoryStream.ToArray();
				}
			}
		}

		/// <summary>
		/// Base64 of the 20-byte SHA1 digest is 28 characters ending in one '='; substituting
		/// letters for '+', '/' and '=' leaves only letters and digits.
		/// </summary>
		public static String GetUrlHash(String url)
		{
			return Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes(url))).Replace('+', 'A').Replace('/', 'B').Replace('=', 'C');
		}

		public static Byte[] GetBitmapData(String url)
		{
			String hash = GetUrlHash(url);
			return AndroidCacheProvider.Current.GetItem<Byte[]>("bitmap", hash, () => DownloadBytes(url), null, CacheDuration.Long);
		}

		private static Bitmap GetBitmap(String url, Int32 width, Int32 height)
		{
			url = ReplaceUrl(url);

			Byte[] bytes = GetBitmapData(url);
			if (bytes != null)
			{
				BitmapFactory.Options options = new BitmapFactory.Options();
				options.InJustDecodeBounds = true;
				BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length, options);

				Int32 scale = 1;
				// Doubles the sample size while a further halving still meets both targets: a
				// 1600x1200 image requested at 400x300 goes 1, 2, 4 and stops, since 1600/4/2 =
				// 200 < 400, so it decodes at 400x300.
				while (options.OutWidth / scale / 2 >= width && options.OutHeight / scale / 2 >= height)
					scale = scale * 2;

				BitmapFactory.Options decodeOptions = new BitmapFactory.Options();
				decodeOptions.InPurgeable = true;
				decodeOptions.InSampleSize = scale;

				return BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length, decodeOptions);
			}

			return null;
		}

		public static Drawable GetDrawable(String url, Int32 width, Int32 height)
		{
			Bitmap bitmap = GetBitmap(url, width, height);

			if (bitmap != null)
			{
				BitmapDrawable drawable = new BitmapDrawable(bitmap);

				// Holds only the two newest drawables and recycles the bitmap of each older one,
				// so a caller must stop using a drawable once two later calls have returned.
				bitmapCache.Add(drawable);
				while (bitmapCache.Count > 2)
				{
					BitmapDrawable d = bitmapCache[0];
					bitmapCache.RemoveAt(0);
					d.Bitmap.Recycle();
				}

				return drawable;
			}

			return null;
		}

		public static void SetBitmapUrl(ImageView image, String url, Int32 width, Int32 height, Boolean preloading = true)
		{
			AsyncExecutor.QueueTask(AsyncExecutor.TaskPriority.Normal, delegate()
			{
				if (preloading)
					(image.Context as Android.App.Activity).RunOnUiThread(delegate()
					{
						image.Tag = null;
						image.SetBackgroundResource(DorviRen.Resource.Drawable.empty);
					});

				Bitmap bitmap = GetBitmap(url, width, height);
				if (bitmap != null)
					(image.Context as Android.App.Activity).RunOnUiThread(delegate()
					{
						// Tag is non-null only when an earlier preloading call set it and nothing
						// has cleared it since; it marks a bitmap this method placed, which is
						// recycled before the new one replaces it.
						if (image.Tag != null)
						{
							Android.Graphics.Drawables.BitmapDrawable drawable = (Android.Graphics.Drawables.BitmapDrawable)image.Drawable;
							if (drawable != null && drawable.Bitmap != null)
								drawable.Bitmap.Recycle();
						}

						if (preloading)
						{
							image.Tag = url;
							image.SetBackgroundResource(DorviRen.Resource.Drawable.CategoryItemBackground);
						}

						image.SetImageBitmap(bitmap);
					});
			});
		}
	}
}
