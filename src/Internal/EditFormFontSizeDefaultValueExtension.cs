/*
 * Edit form text and error text font sizes both override the base values with a fixed 16 for
 * phones and tablets, boxed as int.
 */
namespace DevExpress.Maui.DataGrid.Internal {
	public class EditFormFontSizeDefaultValueExtension : FontSizeDefaultValueExtension {
		protected override object IOSFontSize => 16;
		protected override object AndroidFontSize => 16;
	}
	public class EditFormErrorFontSizeDefaultValueExtension : FontSizeDefaultValueExtension {
		protected override object IOSFontSize => 16;
		protected override object AndroidFontSize => 16;
	}
}
