// Plain stand-in of Xamarin's Mono.Android (see README): Android.Graphics and Android.Graphics.Drawables.
using System;
using System.Buffers.Binary;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }
        public static Color Black => new Color(0, 0, 0);
        public int ToArgb() => A << 24 | R << 16 | G << 8 | B;

        // "#RRGGBB" or "#AARRGGBB"
        public static Color ParseColor(string colorString)
        {
            // Only "#" hex forms work here, and a name such as "red" fails in the hex conversion,
            // while Android also accepts its named colors.
            uint v = Convert.ToUInt32(colorString.Substring(1), 16);
            return new Color((int)(v >> 16 & 255), (int)(v >> 8 & 255), (int)(v & 255), colorString.Length > 7 ? (int)(v >> 24) : 255);
        }

        public override string ToString() => A == 255 ? $"#{R:X2}{G:X2}{B:X2}" : $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public class Typeface : Java.Lang.Object
    {
        // Fails for a missing asset, as on Android.
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            using (mgr.Open(path)) return new Typeface();
        }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
        public bool IsRecycled { get; private set; }
        public void Recycle() => IsRecycled = true;
    }

    // Reads a PNG's size from its header; decodes no pixels.
    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public bool InPurgeable { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        static readonly byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        /// <summary>
        /// A JPEG or any other non-PNG data gives null here, while Android decodes it.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            int w = -1, h = -1, sample = Math.Max(1, opts?.InSampleSize ?? 1);
            if (length >= 24 && data.AsSpan(offset, 8).SequenceEqual(signature))
            {
                w = Math.Max(1, BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(offset + 16)) / sample);
                h = Math.Max(1, BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(offset + 20)) / sample);
            }
            if (opts != null) { opts.OutWidth = w; opts.OutHeight = h; }
            return w < 0 || opts?.InJustDecodeBounds == true ? null : new Bitmap(w, h);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        // Host side: the drawable resource it was made from, 0 if none.
        public int ResourceId { get; internal set; }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
    }
}
