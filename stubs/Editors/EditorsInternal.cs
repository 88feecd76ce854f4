// Stand-in for the vendor's editors library internals (…Maui.Editors.Internal): time format and numeric display-text helpers.
using System.Globalization;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Editors.Internal {
	public static class EditorsHelper {
		public static readonly BindableProperty UpdateValueOnFocusProperty = BindableProperty.CreateAttached("UpdateValueOnFocus", typeof(bool), typeof(EditorsHelper), true);
		public static void UpdateValueOnFocus(BindableObject editor, bool value) {
			editor.SetValue(UpdateValueOnFocusProperty, value);
		}
		// SystemDefault follows the current culture's short time pattern.
		public static bool GetIs24HourFormat(TimeFormatMode mode) {
			if(mode == TimeFormatMode.SystemDefault)
				return !CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains('h');
			return mode == TimeFormatMode.HourFormat24;
		}
	}
	// The value is rounded as the editor rounds it, then formatted as any display text.
	public static class NumericEditFormatter {
		public static string GetDisplayText(decimal value, int maxDecimalDigitCount, string displayFormat) {
			return DisplayTextHelper.Instance.GetDisplayText(displayFormat, NumericEdit.Round(value, maxDecimalDigitCount));
		}
	}
}
