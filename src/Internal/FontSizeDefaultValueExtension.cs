/*
 * Supplies default font sizes chosen by platform (iOS or any other) and by device idiom (tablet or
 * not). It does this both as a XAML markup extension with overridable per-platform values and as a
 * static helper that returns a double.
 */
using System;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
namespace DevExpress.Maui.DataGrid.Internal {
	public class FontSizeDefaultValueExtension : IMarkupExtension {
		protected const double AndroidDefaultPhoneFontSize = 16;
		protected const double AndroidDefaultTabletFontSize = 16;
		protected const double IOSDefaultPhoneFontSize = 16;
		protected const double IOSDefaultTabletFontSize = 16;
		public object ProvideValue(IServiceProvider serviceProvider) {
			// Any platform other than iOS receives the Android value.
			if(DeviceInfo.Current.Platform == DevicePlatform.iOS)
				return IOSFontSize;
			else
				return AndroidFontSize;
		}
		/// <summary>
		/// Subclasses override these properties to supply fixed sizes. ProvideValue returns
		/// whatever object the override gives, without converting it.
		/// </summary>
		protected virtual object IOSFontSize => IsTablet
			? IOSDefaultTabletFontSize
			: IOSDefaultPhoneFontSize;
		protected virtual object AndroidFontSize => IsTablet
			? AndroidDefaultTabletFontSize
			: AndroidDefaultPhoneFontSize;
		bool IsTablet => DeviceInfo.Idiom == DeviceIdiom.Tablet;
	}
	public static class FontSizeDefaultValue {
		static readonly double AndroidDefaultPhoneFontSize = 16;
		static readonly double AndroidDefaultTabletFontSize = 16;
		static readonly double IOSDefaultPhoneFontSize = 16;
		static readonly double IOSDefaultTabletFontSize = 16;
		/// <summary>
		/// The chosen boxed size is formatted as text and parsed back with the current culture for
		/// both steps. For example, 16 returns the double 16.
		/// </summary>
		public static double Value() => double.Parse((DeviceInfo.Current.Platform == DevicePlatform.iOS ? IOSFontSize : AndroidFontSize).ToString());
		static object IOSFontSize => IsTablet
			? IOSDefaultTabletFontSize
			: IOSDefaultPhoneFontSize;
		static object AndroidFontSize => IsTablet
			? AndroidDefaultTabletFontSize
			: AndroidDefaultPhoneFontSize;
		static bool IsTablet => DeviceInfo.Idiom == DeviceIdiom.Tablet;
	}
}
