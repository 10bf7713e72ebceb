/*
 * Declares an empty abstract class in the cache namespace, with no members, fields or behaviour.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Util;
using DorviRen.Entities;
using DorviRen.Logic.Cache;
using DorviRen.Logic;

namespace DorviRen.Logic.Cache
{
    public abstract class CacheScheduler
    {
    }
}
