// Stand-in for the vendor's Android-side helpers (…Maui, …Maui.Core.Android.Internal, …Android.Core: cell container hosting a MAUI element, font/bool/image conversions to native values).
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;

namespace DevExpress.Maui {
	public class DXGridViewContainer : ViewGroup {
		public DXGridViewContainer(Context context, VisualElement element, DataTemplate template) : base(context) {
			Element = element;
			Template = template;
		}
		public VisualElement Element { get; }
		public DataTemplate Template { get; }
	}
}

namespace DevExpress.Maui.Core.Android.Internal {
	public static class NativeConversionExtensions {
		public static Typeface ConvertToTypeface(this Font font, Element element) {
			var fontManager = element?.Handler?.MauiContext?.Services?.GetService(typeof(IFontManager)) as IFontManager;
			return fontManager != null ? fontManager.GetTypeface(font) : Typeface.Create(font.Family, AndroidFontManagerExtensions.StyleOf(font));
		}
		public static Java.Lang.Boolean ToNative(this bool value) => new Java.Lang.Boolean(value);
	}
}

namespace DevExpress.Android.Core {
	public static class ImageConverter {
		public static async Task<Drawable> ToPlatformImageAsync(ImageSource imageSource) {
			IImageSourceHandler handler = imageSource switch {
				FileImageSource => new FileImageSourceHandler(),
				StreamImageSource => new StreamImagesourceHandler(),
				UriImageSource => new ImageLoaderSourceHandler(),
				_ => null
			};
			if(handler == null)
				return null;
			var bitmap = await handler.LoadImageAsync(imageSource, null).ConfigureAwait(false);
			return bitmap == null ? null : new BitmapDrawable(null, bitmap);
		}
	}
}
