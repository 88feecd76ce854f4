// Stand-in for the vendor's editors library internals (…Maui.Editors.Internal): time format and numeric display-text helpers.
using System;
using System.Globalization;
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
	// A format with a placeholder ("{0:c2}") goes through string.Format, a bare one ("n2") through ToString;
	// a non-negative digit count rounds the value first.
	public static class NumericEditFormatter {
		public static string GetDisplayText(decimal value, int maxDecimalDigitCount, string displayFormat) {
			if(maxDecimalDigitCount >= 0)
				value = Math.Round(value, Math.Min(maxDecimalDigitCount, 28));
			if(string.IsNullOrEmpty(displayFormat))
				return value.ToString(CultureInfo.CurrentCulture);
			if(displayFormat.Contains('{'))
				return string.Format(CultureInfo.CurrentCulture, displayFormat, value);
			return value.ToString(displayFormat, CultureInfo.CurrentCulture);
		}
	}
}
