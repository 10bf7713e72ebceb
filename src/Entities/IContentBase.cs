/*
 * Declares the shared shape of a content item: a settable integer Id and a settable Publish
 * timestamp.
 */
using System;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Util;

namespace DorviRen.Entities
{
	public interface IContentBase
	{
		int Id { get; set; }

		DateTime Publish { get; set; }
	}
}
