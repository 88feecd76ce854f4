// Stand-in for the Android-only parts of MAUI (IMauiContext.Context, IFontManager typefaces, context and view helpers, Controls.Compatibility.Platform.Android image handlers and colors).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Microsoft.Maui.Controls;
using MauiColor = Microsoft.Maui.Graphics.Color;

namespace Microsoft.Maui {
	public static class AndroidMauiContextExtensions {
		// An app registers its Android Context in the services of the MauiContext, as the Android host does.
		extension(IMauiContext mauiContext) {
			public Context Context => mauiContext.Services?.GetService(typeof(Context)) as Context;
		}
	}
	public static class AndroidFontManagerExtensions {
		extension(IFontManager fontManager) {
			public Typeface DefaultTypeface => Typeface.Default;
			// Creates a typeface from the family name alone. MAUI's font manager on Android also
			// resolves fonts the app has registered.
			public Typeface GetTypeface(Font font) => Typeface.Create(font.Family, StyleOf(font));
		}
		internal static TypefaceStyle StyleOf(Font font) {
			var style = font.Weight >= FontWeight.Bold ? TypefaceStyle.Bold : TypefaceStyle.Normal;
			return font.Slant == FontSlant.Default ? style : style | TypefaceStyle.Italic;
		}
	}
}

namespace Microsoft.Maui.Platform {
	public static class AndroidContextExtensions {
		public static float ToPixels(this Context context, double dp) => (float)(dp * context.Resources.DisplayMetrics.Density);
		public static double FromPixels(this Context context, double pixels) => pixels / context.Resources.DisplayMetrics.Density;
	}
	public static class AndroidViewExtensions {
		public static void RemoveFromParent(this global::Android.Views.View view) {
			view?.Parent?.RemoveView(view);
		}
	}
}

namespace Microsoft.Maui.Controls.Compatibility.Platform.Android {
	public static class ColorExtensions {
		public static global::Android.Graphics.Color ToAndroid(this MauiColor color) {
			color.ToRgba(out byte r, out byte g, out byte b, out byte a);
			return new global::Android.Graphics.Color(a << 24 | r << 16 | g << 8 | b);
		}
	}
	public interface IImageSourceHandler : IRegisterable {
		Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default);
	}
	public sealed class FileImageSourceHandler : IImageSourceHandler {
		/// <summary>
		/// Only files on disk are read; MAUI's handler also falls back to an app drawable of that
		/// name.
		/// </summary>
		public Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default) {
			var file = (imagesource as FileImageSource)?.File;
			if(file == null || !File.Exists(file))
				return Task.FromResult<Bitmap>(null);
			using var stream = File.OpenRead(file);
			return Task.FromResult(BitmapFactory.DecodeStream(stream));
		}
	}
	public sealed class StreamImagesourceHandler : IImageSourceHandler {
		public async Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default) {
			var source = imagesource as StreamImageSource;
			if(source?.Stream == null)
				return null;
			using var stream = await source.Stream(cancelationToken).ConfigureAwait(false);
			return BitmapFactory.DecodeStream(stream);
		}
	}
	public sealed class ImageLoaderSourceHandler : IImageSourceHandler {
		public async Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default) {
			var uri = (imagesource as UriImageSource)?.Uri;
			if(uri == null)
				return null;
			if(uri.IsFile)
				return await new FileImageSourceHandler().LoadImageAsync(ImageSource.FromFile(uri.LocalPath), context, cancelationToken).ConfigureAwait(false);
			// Downloads on every call with a new HttpClient. MAUI's handler reads through
			// UriImageSource, which can cache.
			using var client = new HttpClient();
			using var stream = await client.GetStreamAsync(uri, cancelationToken).ConfigureAwait(false);
			return BitmapFactory.DecodeStream(stream);
		}
	}
	public static class ResourceManager {
		// A drawable resource is found by its name without the file extension, as Android names resources.
		public static Drawable GetDrawable(Context context, string name) => context.Resources.Drawables.GetValueOrDefault(Path.GetFileNameWithoutExtension(name));
	}
}
