/*
 * Binds a gallery thumbnail into a LinearLayout built from the GalleryItem layout. It applies an
 * optional background colour and resource and loads ImageUrl at 150 by 150. As in ContentImage,
 * the activity overload leaves attaching the view to the caller.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using DorviRen.Entities;
using Android.App;

namespace DorviRen.Logic.Controls
{
    public class GalleryImage
    {
        public string ImageUrl { get; set; }
        public int? BackgroundResource { get; set; }
        public Color? BackgroundColor { get; set; }

        public LinearLayout RenderView(Activity activity, ViewGroup parent)
        {
            var layout = (LinearLayout)activity.LayoutInflater.Inflate(Resource.Layout.GalleryItem, parent, false);
            return RenderView(layout);
        }

        public LinearLayout RenderView(LinearLayout layout)
        {
            var coverImage = layout.FindViewById<ImageView>(Resource.Id.CoverImage);
            if (BackgroundColor != null)
            {
                coverImage.SetBackgroundColor(BackgroundColor.Value);
            }
            // When both are set, the resource is applied after the colour and replaces it as the
            // background.
            if(BackgroundResource != null)
            {
                coverImage.SetBackgroundResource(BackgroundResource.Value);
            }
            // An empty URL leaves any image already in a reused view in place.
            if(! string.IsNullOrEmpty(ImageUrl))
            {
                UIHelper.SetBitmapUrl(coverImage, ImageUrl, 150, 150, true);
            }
            return layout;
        }
    }
}
