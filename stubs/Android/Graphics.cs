// Stand-in for the Android SDK's graphics types (Android.Graphics, .Drawables): colors, rectangles, typefaces, paints, bitmaps and canvases that hold their values.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Graphics {
	public struct Color {
		readonly int argb;
		public Color(int argb) {
			this.argb = argb;
		}
		public static implicit operator int(Color color) => color.argb;
	}
	public class Rect : Java.Lang.Object {
		public Rect() {
		}
		public Rect(int left, int top, int right, int bottom) {
			Set(left, top, right, bottom);
		}
		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
		public int Width() => Right - Left;
		public int Height() => Bottom - Top;
		public void Set(int left, int top, int right, int bottom) {
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}
	[Flags]
	public enum TypefaceStyle {
		Normal = 0,
		Bold = 1,
		Italic = 2
	}
	public class Typeface : Java.Lang.Object {
		Typeface(string familyName, TypefaceStyle style) {
			FamilyName = familyName;
			Style = style;
		}
		public static Typeface Default { get; } = new Typeface(null, TypefaceStyle.Normal);
		public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName, style);
		public string FamilyName { get; }
		public TypefaceStyle Style { get; }
	}
	public class Paint : Java.Lang.Object {
		public enum Align {
			Left
		}
		public float TextSize { get; set; }
		public Color Color { get; set; }
		public Align TextAlign { get; set; }
		public bool AntiAlias { get; set; }
		public Typeface Typeface { get; private set; } = Typeface.Default;
		public Typeface SetTypeface(Typeface typeface) {
			Typeface = typeface;
			return typeface;
		}
		// The host has no font rasterizer: glyphs are measured with the usual average proportions of a text font.
		public float MeasureText(string text) => (text ?? string.Empty).Length * TextSize * 0.55f;
		/// <summary>
		/// Ascent and descent are fixed fractions of the text size here, while Android reads them
		/// from the typeface's font metrics.
		/// </summary>
		public float Ascent() => -TextSize * 0.93f;
		public float Descent() => TextSize * 0.24f;
	}
	public class Bitmap : Java.Lang.Object {
		public sealed class Config : Java.Lang.Object {
			Config() {
			}
			public static Config Argb8888 { get; } = new Config();
		}
		public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap { Width = width, Height = height };
		public int Width { get; private set; }
		public int Height { get; private set; }
		public byte[] Data { get; internal set; }
		public List<string> DrawnTexts { get; } = new List<string>();
	}
	public static class BitmapFactory {
		/// <summary>
		/// Keeps the raw bytes and leaves Width and Height at zero. Android decodes the bytes and
		/// returns null for data it cannot decode.
		/// </summary>
		public static Bitmap DecodeStream(Stream stream) {
			if(stream == null)
				return null;
			var data = new MemoryStream();
			stream.CopyTo(data);
			return new Bitmap { Data = data.ToArray() };
		}
	}
	public class Canvas : Java.Lang.Object {
		public Canvas(Bitmap bitmap) {
			Bitmap = bitmap;
		}
		public Bitmap Bitmap { get; }
		/// <summary>
		/// Only the text is recorded; Android draws it onto the bitmap's pixels.
		/// </summary>
		public void DrawText(string text, float x, float y, Paint paint) {
			Bitmap.DrawnTexts.Add(text);
		}
	}
}

namespace Android.Graphics.Drawables {
	using Android.Content.Res;

	public class Drawable : Java.Lang.Object {
		public static Drawable CreateFromStream(Stream stream, string srcName) {
			var bitmap = BitmapFactory.DecodeStream(stream);
			return bitmap == null ? null : new BitmapDrawable(null, bitmap);
		}
	}
	public class BitmapDrawable : Drawable {
		public BitmapDrawable(Resources resources, Bitmap bitmap) {
			Bitmap = bitmap;
		}
		public Bitmap Bitmap { get; }
	}
}
