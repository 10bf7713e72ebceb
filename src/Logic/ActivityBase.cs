/*
 * Base activity that hides the window title and registers the application context with AppLogic on
 * creation.
 */
using Android.App;
using Android.OS;
using Android.Views;

namespace DorviRen.Logic
{
    public class ActivityBase : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.RequestWindowFeature(WindowFeatures.NoTitle);

            AppLogic.Register(this.ApplicationContext);
        }
    }
}
