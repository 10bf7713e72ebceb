/*
 * Binds a title and a cover image into a RelativeLayout built from the ContentLabel layout. The
 * title uses the article font, the title text and BackgroundColor, and the image is loaded from
 * ImageUrl at 250 by 250. The activity overload inflates without attaching to parent, so the
 * caller must add the returned view; the layout overload can rebind a view inflated earlier.
 */
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.App;
using DorviRen.Entities;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;
using DorviRen.Logic;

namespace DorviRen.Logic.Controls
{
    public class ContentImage
    {
        public string ImageUrl { get; set; }
        public string Title { get; set; }
        public Color BackgroundColor { get; set; }

        public static readonly Color DefaultColor = Color.Black;

        public RelativeLayout RenderView(Activity activity, ViewGroup parent)
        {
            var layout = (RelativeLayout)activity.LayoutInflater.Inflate(Resource.Layout.ContentLabel, parent, false);
            return RenderView(layout);
        }

        public RelativeLayout RenderView(RelativeLayout layout)
        {
            var coverImage = layout.FindViewById<ImageView>(Resource.Id.CoverImage);
            var titleText = layout.FindViewById<TextView>(Resource.Id.TitleText);

            titleText.Typeface = AppLogic.ArticleFont;
            titleText.Text = Title;
            titleText.SetBackgroundColor(BackgroundColor);

            // With no URL the image view is left untouched, so a reused layout keeps whatever
            // image it last showed.
            if (!string.IsNullOrEmpty(ImageUrl))
            {
                UIHelper.SetBitmapUrl(coverImage, ImageUrl, 250, 250, true);
            }
            return layout;
        }
    }
}
