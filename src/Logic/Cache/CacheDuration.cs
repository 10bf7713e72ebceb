/*
 * Names five relative cache lifetimes, from VeryShort to VeryLong; UIHelper stores bitmap bytes
 * with Long.
 */
using System.Security.Cryptography;
using System.Xml.Serialization;

using Android.App;
using Android.Content;
using Android.Webkit;
using Android.OS;
using Android.Runtime;

namespace DorviRen.Logic.Cache
{
	public enum CacheDuration
	{
		VeryShort,
		Short,
		Normal,
		Long,
		VeryLong
	}
}
