/*
 * Converts the MAUI data grid's appearance settings into native Android grid appearance objects.
 * These cover the total summary, column headers, group rows, data cells and swipe items, and the
 * class also performs small enum and size conversions. Each appearance builder creates a new
 * native object and reads the resolved ActualAppearance of the grid, column or swipe item. It
 * builds one Typeface from the font family, size and attributes, converts colors with DXToNative,
 * and turns line thicknesses, padding and widths into whole pixels with DXToPixels. The class
 * keeps no state, so its methods can be called in any order and from any builder.
 */
using Android.Content;
using Android.Graphics;
using DevExpress.Android.Grid.Models;
using DevExpress.Android.Grid.Models.Appearance;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Android.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using GridLength = DevExpress.Android.Grid.Models.GridLength;
using LineBreakMode = DevExpress.Android.Grid.Models.LineBreakMode;

namespace DevExpress.Maui.DataGrid.Android.Internal
{
    using CellAppearance = global::DevExpress.Android.Grid.Models.Appearance.CellAppearance;
    using CellAppearanceBase = global::DevExpress.Android.Grid.Models.Appearance.CellAppearanceBase;
    using AppearanceBase = global::DevExpress.Android.Grid.Models.Appearance.AppearanceBase;
    /// <summary>
    /// The class must stay static and non-generic because it declares the ToThickness extension
    /// method.
    /// </summary>
    static class FormsToNativeConverter
    {
        /// <summary>
        /// Every value here comes from the grid's ActualAppearance, and no column appearance is
        /// consulted, so all summary cells share one style.
        /// </summary>
        public static CellAppearanceBase ToNativeTotalSummaryAppearance(Context context, DataGridView gridView)
        {
            CellAppearanceBase nativeAppearance = new CellAppearanceBase();
            DataGridViewActualAppearance formsAppearance = gridView.ActualAppearance;
            // Bold or italic attributes are folded into the Font before ConvertToTypeface, so the
            // native side receives a single Typeface rather than separate style flags.
            Typeface typeface = Microsoft.Maui.Font.OfSize(formsAppearance.TotalSummaryFontFamily, formsAppearance.TotalSummaryFontSize)
                .WithAttributes(formsAppearance.TotalSummaryFontAttributes).ConvertToTypeface(gridView);
            nativeAppearance.Typeface = typeface;
            // TextSize takes the font size as a plain float without DXToPixels, unlike the line
            // thicknesses and padding below.
            nativeAppearance.TextSize = (float)formsAppearance.TotalSummaryFontSize;
            nativeAppearance.TextColor = formsAppearance.TotalSummaryFontColor.DXToNative();
            nativeAppearance.BackgroundColor = formsAppearance.TotalSummaryBackgroundColor.DXToNative();
            nativeAppearance.BorderColor = formsAppearance.TotalSummaryBorderColor.DXToNative();
            nativeAppearance.BottomBorderColor = formsAppearance.TotalSummaryBottomBorderColor.DXToNative();
            // The (int) cast truncates toward zero, so a thickness that converts to 2.75 pixels
            // becomes 2, and anything below one pixel becomes 0.
            nativeAppearance.HorizontalLineThickness = (int)context.DXToPixels(formsAppearance.TotalSummaryHorizontalLineThickness);
            nativeAppearance.Padding = ToRect(context, formsAppearance.TotalSummaryPadding.ToThickness());
            // TextDecorations is a flags value, so strikethrough and underline are tested
            // separately and can both be true at once.
            nativeAppearance.TextIsStrikethrough = formsAppearance.TotalSummaryTextDecorations.HasFlag(TextDecorations.Strikethrough);
            nativeAppearance.TextIsUnderlined = formsAppearance.TotalSummaryTextDecorations.HasFlag(TextDecorations.Underline);
            nativeAppearance.SetFixedColumnSeparatorWidth((int)context.DXToPixels(formsAppearance.FixedColumnSeparatorThickness));
            nativeAppearance.SetVerticalLineThickness((int)context.DXToPixels(formsAppearance.VerticalLineThickness));

            return nativeAppearance;
        }
        /// <summary>
        /// Fonts, colors, borders and padding come from the column's own ActualAppearance. The
        /// fixed column separator and vertical line widths come from the grid, so every header
        /// shares those two widths.
        /// </summary>
        public static CellAppearanceBase ToNativeColumnHeaderAppearance(Context context, DataGridView gridView, GridColumn gridColumn)
        {
            CellAppearanceBase nativeAppearance = new CellAppearanceBase();
            DataGridViewActualAppearance gridAppearance = gridView.ActualAppearance;
            GridColumnActualAppearance formsAppearance = gridColumn.ActualAppearance;
            Typeface typeface = Microsoft.Maui.Font.OfSize(formsAppearance.HeaderFontFamily, formsAppearance.HeaderFontSize)
                .WithAttributes(formsAppearance.HeaderFontAttributes).ConvertToTypeface(gridView);
            nativeAppearance.Typeface = typeface;
            nativeAppearance.TextSize = (float)formsAppearance.HeaderFontSize;
            nativeAppearance.TextColor = formsAppearance.HeaderFontColor.DXToNative();
            nativeAppearance.BackgroundColor = formsAppearance.HeaderBackgroundColor.DXToNative();
            nativeAppearance.BorderColor = formsAppearance.HeaderBorderColor.DXToNative();
            nativeAppearance.BottomBorderColor = formsAppearance.HeaderBottomBorderColor.DXToNative();
            nativeAppearance.HorizontalLineThickness = (int)context.DXToPixels(formsAppearance.HeaderHorizontalLineThickness);
            nativeAppearance.Padding = ToRect(context, formsAppearance.HeaderPadding.ToThickness());
            nativeAppearance.TextIsStrikethrough = formsAppearance.HeaderTextDecorations.HasFlag(TextDecorations.Strikethrough);
            nativeAppearance.TextIsUnderlined = formsAppearance.HeaderTextDecorations.HasFlag(TextDecorations.Underline);
            nativeAppearance.SetFixedColumnSeparatorWidth((int)context.DXToPixels(gridAppearance.FixedColumnSeparatorThickness));
            nativeAppearance.SetVerticalLineThickness((int)context.DXToPixels(gridAppearance.VerticalLineThickness));

            return nativeAppearance;
        }
        /// <summary>
        /// Group rows use the plainer AppearanceBase, so unlike the summary and header builders,
        /// this one sets no fixed column separator or vertical line width.
        /// </summary>
        public static AppearanceBase ToNativeGroupRowAppearance(Context context, DataGridView gridView)
        {
            AppearanceBase nativeAppearance = new AppearanceBase();
            DataGridViewActualAppearance formsAppearance = gridView.ActualAppearance;
            Typeface typeface = Microsoft.Maui.Font.OfSize(formsAppearance.GroupRowFontFamily, formsAppearance.GroupRowFontSize)
                .WithAttributes(formsAppearance.GroupRowFontAttributes).ConvertToTypeface(gridView);
            nativeAppearance.Typeface = typeface;
            nativeAppearance.TextSize = (float)formsAppearance.GroupRowFontSize;
            nativeAppearance.TextColor = formsAppearance.GroupRowFontColor.DXToNative();
            nativeAppearance.BackgroundColor = formsAppearance.GroupRowBackgroundColor.DXToNative();
            nativeAppearance.BorderColor = formsAppearance.GroupRowBorderColor.DXToNative();
            nativeAppearance.BottomBorderColor = formsAppearance.GroupRowBottomBorderColor.DXToNative();
            nativeAppearance.HorizontalLineThickness = (int)context.DXToPixels(formsAppearance.GroupRowHorizontalLineThickness);
            nativeAppearance.Padding = ToRect(context, formsAppearance.GroupRowPadding.ToThickness());
            nativeAppearance.TextIsStrikethrough = formsAppearance.GroupRowTextDecorations.HasFlag(TextDecorations.Strikethrough);
            nativeAppearance.TextIsUnderlined = formsAppearance.GroupRowTextDecorations.HasFlag(TextDecorations.Underline);

            return nativeAppearance;
        }
        /// <summary>
        /// Builds a data cell style in stages: the column's appearance first, then the affix
        /// settings of text and affix columns.
        /// </summary>
        public static CellAppearance ToNativeCellAppearance(Context context, DataGridView gridView, GridColumn gridColumn)
        {
            CellAppearance nativeAppearance = new CellAppearance();
            GridColumnActualAppearance formsAppearance = gridColumn.ActualAppearance;
            Typeface typeface = Microsoft.Maui.Font.OfSize(formsAppearance.FontFamily, formsAppearance.FontSize)
                .WithAttributes(formsAppearance.FontAttributes).ConvertToTypeface(gridView);
            nativeAppearance.Typeface = typeface;
            nativeAppearance.TextSize = (float)formsAppearance.FontSize;
            nativeAppearance.TextColor = formsAppearance.FontColor.DXToNative();
            // A background set directly on the column takes precedence; the resolved appearance
            // background is used only while the column's own color is still the default.
            nativeAppearance.BackgroundColor = gridColumn.BackgroundColor.IsDefault() ? formsAppearance.BackgroundColor.DXToNative() : gridColumn.BackgroundColor.DXToNative();
            nativeAppearance.BorderColor = formsAppearance.BorderColor.DXToNative();
            nativeAppearance.BottomBorderColor = formsAppearance.BottomBorderColor.DXToNative();
            nativeAppearance.HorizontalLineThickness = (int)context.DXToPixels(formsAppearance.HorizontalLineThickness);
            nativeAppearance.SelectionColor = formsAppearance.SelectionColor.DXToNative();
            nativeAppearance.CheckBoxColor = formsAppearance.CheckBoxColor.DXToNative();
            nativeAppearance.CheckedCheckBoxColor = formsAppearance.CheckedCheckBoxColor.DXToNative();
            nativeAppearance.SelectionTextColor = formsAppearance.SelectionFontColor.DXToNative();
            // Padding is passed to ToRect as is, whereas the summary, header and group row
            // builders call ToThickness on theirs first.
            nativeAppearance.Padding = ToRect(context, formsAppearance.Padding);
            // The checkbox padding fills the native SwitchPadding slot.
            nativeAppearance.SwitchPadding = ToRect(context, formsAppearance.CheckBoxPadding);
            nativeAppearance.ImagePadding = ToRect(context, formsAppearance.ImagePadding);
            nativeAppearance.TextIsStrikethrough = formsAppearance.TextDecorations.HasFlag(TextDecorations.Strikethrough);
            nativeAppearance.TextIsUnderlined = formsAppearance.TextDecorations.HasFlag(TextDecorations.Underline);
            // Affix decorations come from the column's TextDecorations property, not from
            // ActualAppearance, so they can differ from the decorations of the main text.
            if (gridColumn is TextColumnBase gridTextColumn)
            {
                nativeAppearance.AffixIsStrikethrough = gridTextColumn.TextDecorations.HasFlag(TextDecorations.Strikethrough);
                nativeAppearance.AffixIsUnderlined = gridTextColumn.TextDecorations.HasFlag(TextDecorations.Underline);
            }
            // This test runs independently of the one above. A column passing both gets
            // decorations from the first block and fonts, affixes and mask from this one, while
            // other columns leave these fields at their CellAppearance defaults.
            if (gridColumn is TextColumn gridColumnWithAffixes)
            {
                double affixFontSize = gridColumnWithAffixes.GetActualAffixFontSize();
                string affixFontFamily = gridColumnWithAffixes.GetActualAffixFontFamily();
                FontAttributes affixFontAttributes = gridColumnWithAffixes.GetActualAffixFontAttributes();
                Microsoft.Maui.Graphics.Color affixColor = gridColumnWithAffixes.GetActualAffixColor();
                Microsoft.Maui.Font affixFont = Microsoft.Maui.Font.OfSize(affixFontFamily, affixFontSize).WithAttributes(affixFontAttributes);

                nativeAppearance.AffixTypeface = affixFont.ConvertToTypeface(gridView);
                nativeAppearance.AffixColor = affixColor.DXToNative();
                // The affix indent is converted and truncated to whole pixels, like the line
                // thicknesses.
                nativeAppearance.AffixIndent = (int)context.DXToPixels(gridColumnWithAffixes.AffixIndent);

                // The main text keeps the cell font size set earlier; only the affixes use the
                // affix font size.
                nativeAppearance.AffixTextSize = (float)affixFontSize;
                nativeAppearance.SuffixText = gridColumnWithAffixes.Suffix;
                nativeAppearance.PrefixText = gridColumnWithAffixes.Prefix;
                // The as cast yields null whenever Mask holds anything other than a string, so the
                // native Mask is then null.
                nativeAppearance.Mask = gridColumnWithAffixes.Mask as string;
                nativeAppearance.MaskPlaceholderChar = gridColumnWithAffixes.MaskPlaceholderChar;
            }
            // The vertical line width is taken from the grid for every column type, after the
            // type-specific blocks have run.
            nativeAppearance.SetVerticalLineThickness((int)context.DXToPixels(gridView.ActualAppearance.VerticalLineThickness));

            return nativeAppearance;
        }
        /// <summary>
        /// Swipe items get no border, line or padding settings, and their Width is converted and
        /// truncated to whole pixels from the item's resolved appearance.
        /// </summary>
        public static SwipeAppearance ToNativeSwipeAppearance(Context context, DataGridView gridView, SwipeItem swipeItem)
        {
            SwipeAppearance nativeAppearance = new SwipeAppearance();
            SwipeItemActualAppearance formsAppearance = swipeItem.ActualAppearance;
            Typeface typeface = Microsoft.Maui.Font.OfSize(formsAppearance.FontFamily, formsAppearance.FontSize)
                .WithAttributes(formsAppearance.FontAttributes).ConvertToTypeface(gridView);
            nativeAppearance.Typeface = typeface;
            nativeAppearance.TextSize = (float)formsAppearance.FontSize;
            nativeAppearance.TextColor = formsAppearance.FontColor.DXToNative();
            nativeAppearance.BackgroundColor = formsAppearance.BackgroundColor.DXToNative();
            nativeAppearance.TextIsStrikethrough = formsAppearance.TextDecorations.HasFlag(TextDecorations.Strikethrough);
            nativeAppearance.TextIsUnderlined = formsAppearance.TextDecorations.HasFlag(TextDecorations.Underline);
            nativeAppearance.Width = (int)context.DXToPixels(swipeItem.ActualAppearance.Width);

            return nativeAppearance;
        }
        /// <summary>
        /// Start and Center map directly, and every other value, including Justify, falls through
        /// to End.
        /// </summary>
        public static ContentAlignment ToContentAlignment(TextAlignment contentAlignment)
        {
            return (contentAlignment == TextAlignment.Start)
                ? ContentAlignment.Start
                : (contentAlignment == TextAlignment.Center ? ContentAlignment.Center : ContentAlignment.End);
        }
        /// <summary>
        /// The four Thickness edges fill the left, top, right and bottom fields of an Android Rect,
        /// each converted and truncated separately, so the Rect carries insets rather than a
        /// position and size.
        /// </summary>
        public static Rect ToRect(Context context, Thickness thickness)
        {
            return new Rect((int)context.DXToPixels(thickness.Left),
                (int)context.DXToPixels(thickness.Top),
                (int)context.DXToPixels(thickness.Right),
                (int)context.DXToPixels(thickness.Bottom));
        }
        /// <summary>
        /// Unlike the other helpers, this one takes the size before the context, and the cast
        /// truncates the converted value.
        /// </summary>
        public static int ToPixels(double formsSize, Context context)
        {
            return (int)context.DXToPixels(formsSize);
        }
        public static GridLength ToGridLength(GridColumn gridColumn, Context context)
        {
            // A star width keeps its raw value as a proportion, so 2* stays 2, while an absolute
            // width is converted to pixels and kept as a double. MinWidth and MaxWidth are always
            // converted and truncated, and the final IsStar flag tells the native side which kind
            // the first value is.
            return new GridLength(gridColumn.Width.IsStar ? gridColumn.Width.Value : context.DXToPixels(gridColumn.Width.Value), (int)context.DXToPixels(gridColumn.MinWidth), (int)context.DXToPixels(gridColumn.MaxWidth), gridColumn.Width.IsStar);
        }
        /// <summary>
        /// WordWrap and any value not listed reach the default branch and become WordWrap.
        /// </summary>
        public static LineBreakMode ToNativeLineBreakMode(Microsoft.Maui.LineBreakMode lineBreakMode)
        {
            switch (lineBreakMode)
            {
                case Microsoft.Maui.LineBreakMode.CharacterWrap:
                    return LineBreakMode.CharacterWrap;
                case Microsoft.Maui.LineBreakMode.HeadTruncation:
                    return LineBreakMode.HeadTruncation;
                case Microsoft.Maui.LineBreakMode.MiddleTruncation:
                    return LineBreakMode.MiddleTruncation;
                case Microsoft.Maui.LineBreakMode.NoWrap:
                    return LineBreakMode.NoWrap;
                case Microsoft.Maui.LineBreakMode.TailTruncation:
                    return LineBreakMode.TailTruncation;
                default:
                    return LineBreakMode.WordWrap;
            }
        }
        /// <summary>
        /// Only Ascending and Descending carry over, and any other value yields None.
        /// </summary>
        public static ColumnSortOrder ToColumnSortOrder(DataSortOrder columnSortOrder)
        {
            switch (columnSortOrder)
            {
                case DataSortOrder.Ascending:
                    return ColumnSortOrder.Ascending;
                case DataSortOrder.Descending:
                    return ColumnSortOrder.Descending;
                default:
                    return ColumnSortOrder.None;
            }
        }
        /// <summary>
        /// Start and End map by name, and any other value becomes None.
        /// </summary>
        public static DevExpress.Android.Grid.Models.FixedStyle ToFixedStyle(DevExpress.Maui.DataGrid.FixedStyle fixedStyle)
        {
            switch (fixedStyle)
            {
                case DevExpress.Maui.DataGrid.FixedStyle.Start:
                    return DevExpress.Android.Grid.Models.FixedStyle.Start;
                case DevExpress.Maui.DataGrid.FixedStyle.End:
                    return DevExpress.Android.Grid.Models.FixedStyle.End;
                default:
                    return DevExpress.Android.Grid.Models.FixedStyle.None;
            }
        }
        /// <summary>
        /// A missing value becomes a Java null instead of false, so unset and false stay distinct
        /// on the native side.
        /// </summary>
        public static Java.Lang.Boolean ToBoolean(bool? value)
        {
            return value.HasValue ? value.Value.ToNative() : null;
        }
        /// <summary>
        /// Returns its argument unchanged; because Thickness is a value type, callers receive a
        /// copy.
        /// </summary>
        public static Thickness ToThickness(this Thickness thickness)
        {
            return thickness;
        }
    }
}
