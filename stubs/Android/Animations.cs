// Plain stand-in of Xamarin's Mono.Android (see README): Android.Views.Animations.
using Android.Content;
using Android.Content.Res;

namespace Android.Views.Animations;

public interface IInterpolator { }
public class OvershootInterpolator : Java.Lang.Object, IInterpolator { }

public class Animation : Java.Lang.Object
{
    public long Duration { get; set; }
    public bool FillAfter { get; set; }
    public IInterpolator Interpolator { get; set; }
}

public class TranslateAnimation : Animation
{
    public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { ToXDelta = toXDelta; }
    public float ToXDelta { get; }
}

public static class AnimationUtils
{
    // An app anim resource (Resources/anim/NAME.xml must exist) or one of the two framework slides.
    public static Animation LoadAnimation(Context context, int id)
    {
        if (id != Android.Resource.Animation.SlideInLeft && id != Android.Resource.Animation.SlideOutRight) Resources.Xml("anim", id);
        return new Animation();
    }
}
