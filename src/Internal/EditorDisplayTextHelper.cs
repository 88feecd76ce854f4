/*
 * Turns a grid cell value into display text according to the column type, falling back to ToString
 * for other columns.
 */
using System;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.Editors.Internal;


namespace DevExpress.Maui.DataGrid.Internal {
    public static class EditorDisplayTextHelper {
        public static string? GetDisplayText(GridColumn? column, object? value) {
            // A null value yields an empty string for every column type.
            if(value == null) return string.Empty;
            if(column is TextColumn)
                return GetDisplayText((TextColumn)column, value);
            if(column is DateColumn)
                return GetDisplayTextCore((DateColumn)column, value);
            if(column is TimeColumn)
                return GetDisplayText((TimeColumn)column, value);
            if(column is NumberColumn)
                return GetDisplayText((NumberColumn)column, value);
            if(column is PickerColumn)
                return GetDisplayText((PickerColumn)column, value);
            if(column is TemplateColumn) {
                return GetDisplayTextCore((TemplateColumn)column, value);
            }
            return value.ToString();
        }
        /// <summary>
        /// Date and template columns, and text columns without a mask, format with the column's
        /// DisplayFormat.
        /// </summary>
        static string? GetDisplayTextCore(GridColumn column, object value) {
            return DisplayTextHelper.Instance.GetDisplayText(column.DisplayFormat, value);
        }
        static string? GetDisplayText(TextColumn textColumn, object value) {
            // A non-empty mask takes priority over DisplayFormat.
            if(!string.IsNullOrEmpty(textColumn.Mask))
                return MaskHelper.GetDisplayText(textColumn.Mask, textColumn.MaskPlaceholderChar, value != null ? value.ToString()! : string.Empty);
            return GetDisplayTextCore(textColumn, value);
        }
        static string GetDisplayText(TimeColumn timeColumn, object value) {
            DateTime? dateTime = value as DateTime?;
            // A TimeSpan is converted to a time of day first; a value that is neither DateTime nor
            // TimeSpan is shown via ToString.
            if(value is TimeSpan) {
                dateTime = DevExpress.Maui.Editors.DateTimeConverter.TimeFromTimeSpan((TimeSpan)value);
            }
            if(dateTime != null) {
                // For 14:05 this gives "14:05" in 24-hour mode, or "02:05 PM" in 12-hour mode
                // under an English culture.
                string format = EditorsHelper.GetIs24HourFormat(timeColumn.TimeFormatMode) ? "HH:mm" : "hh:mm tt";
                return dateTime.Value.ToString(format);
            }
            return value.ToString();
        }
        static string GetDisplayText(NumberColumn numberColumn, object value) {
            try {
                // Values that cannot convert to decimal, such as a non-numeric string, throw here
                // and fall back to ToString.
                return NumericEditFormatter.GetDisplayText((decimal)Convert.ChangeType(value, typeof(decimal)), numberColumn.MaxDecimalDigitCount, numberColumn.DisplayFormat);
            } catch {
                return value.ToString();
            }
        }
        static string? GetDisplayText(PickerColumn pickerColumn, object? value) {
            // Picker text comes from the column's own lookup.
            return pickerColumn.GetActualDisplayText(value);
        }
    }
}
