/*
 * Lists the outcomes of a magazine article request, numbered from 1, so the enum's default value
 * of zero matches no named member.
 */
using System.Json;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.OS;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Util;

namespace DorviRen.Entities
{
	public enum MagazineArticleStatus
	{
		Success = 1,
		NoArticle = 2,
		WrongCode = 3
	}
}
