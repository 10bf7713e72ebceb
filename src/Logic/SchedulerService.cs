/*
 * Declares an Android IntentService named PZSchedulerService whose OnHandleIntent does nothing, so
 * each intent it receives does no work.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace DorviRen.Logic
{
    [Service()]
    public class SchedulerService : IntentService
    {
        public SchedulerService()
            : base("PZSchedulerService")
        { }

        protected override void OnHandleIntent(Intent intent)
        {
        }
    }
}
