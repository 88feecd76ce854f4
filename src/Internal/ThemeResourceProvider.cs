/*
 * Lazily creates one light and one dark theme dictionary on first access and returns those same
 * instances afterwards.
 */
using Microsoft.Maui.Controls;
namespace DevExpress.Maui.DataGrid.Internal {
	static class ThemeResourceProvider {
		static ResourceDictionary lightTheme;
		static ResourceDictionary darkTheme;
		public static ResourceDictionary LightTheme => lightTheme ?? (lightTheme = new LightTheme());
		public static ResourceDictionary DarkTheme => darkTheme ?? (darkTheme = new DarkTheme());
	}
}
