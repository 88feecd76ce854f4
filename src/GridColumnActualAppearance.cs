/*
 * Resolves the effective header and cell look of one grid column by delegating to the inherited
 * GetValue. Most header values, plus cell background and the three paddings, pass a GridColumn
 * property, a property of the parent grid's shared header or cell appearance object, and a theme
 * key or fallback delegate, in that order. The remaining cell values, and header line thickness,
 * skip the column-level property and pass only the shared appearance property and the key. Both
 * shared appearance objects are taken from the column's Parent through null-conditional access.
 */
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.DataGrid {
    public class GridColumnActualAppearance : DataGridViewActualAppearanceBase {
        internal GridColumnActualAppearance(GridColumn owner) : base(owner) { }
        protected override GridColumn Element { get { return (GridColumn)base.Element; } }
        /// <summary>
        /// Null when the column or its parent grid is missing; CellAppearance below behaves the
        /// same way.
        /// </summary>
        ColumnHeaderAppearance HeaderAppearance { get { return Element?.Parent?.ColumnHeaderAppearance; } }
        CellAppearance CellAppearance { get { return Element?.Parent?.CellAppearance; } }
        public Color HeaderBackgroundColor { get { return (Color)GetValue(Element, GridColumn.HeaderBackgroundColorProperty, HeaderAppearance, DataGridItemAppearanceBase.BackgroundColorProperty, "GridHeaderBackgroundColor"); } }
        public Color HeaderBorderColor { get { return (Color)GetValue(Element, GridColumn.HeaderBorderColorProperty, HeaderAppearance, DataGridItemAppearanceBase.BorderColorProperty, "GridHeaderBorderColor"); } }
        public Color HeaderBottomBorderColor { get { return (Color)GetValue(Element, GridColumn.HeaderBottomBorderColorProperty, HeaderAppearance, CellAppearanceBase.BottomBorderColorProperty, "GridHeaderBottomBorderColor"); } }
        /// <summary>
        /// Supplies a delegate that returns null in place of a theme key; FontFamily below does the
        /// same.
        /// </summary>
        public string HeaderFontFamily { get { return (string)GetValue(Element, GridColumn.HeaderFontFamilyProperty, HeaderAppearance, DataGridItemAppearanceBase.FontFamilyProperty, () => null); } }
        public double HeaderFontSize { get { return (double)GetValue(Element, GridColumn.HeaderFontSizeProperty, HeaderAppearance, DataGridItemAppearanceBase.FontSizeProperty, "GridHeaderFontSize"); } }
        public FontAttributes HeaderFontAttributes { get { return (FontAttributes)GetValue(Element, GridColumn.HeaderFontAttributesProperty, HeaderAppearance, DataGridItemAppearanceBase.FontAttributesProperty, "GridHeaderFontAttributes"); } }
        public Thickness HeaderPadding { get { return (Thickness)GetValue(Element, GridColumn.HeaderPaddingProperty, HeaderAppearance, CellAppearanceBase.PaddingProperty, "GridHeaderPadding"); } }
        public Color HeaderFontColor { get { return (Color)GetValue(Element, GridColumn.HeaderFontColorProperty, HeaderAppearance, DataGridItemAppearanceBase.FontColorProperty, "Default_Foreground"); } }
        public TextDecorations HeaderTextDecorations { get { return (TextDecorations)GetValue(Element, GridColumn.HeaderTextDecorationsProperty, HeaderAppearance, DataGridItemAppearanceBase.TextDecorationsProperty, "GridColumnHeaderTextDecorations"); } }
        /// <summary>
        /// No column-level property is passed here, so only the shared header appearance and the
        /// theme key take part.
        /// </summary>
        public double HeaderHorizontalLineThickness { get { return (double)GetValue(HeaderAppearance, CellAppearanceBase.HorizontalLineThicknessProperty, "GridHeaderHorizontalLineThickness"); } }
        public Color BackgroundColor { get { return (Color)GetValue(Element, GridColumn.BackgroundColorProperty, CellAppearance, DataGridItemAppearanceBase.BackgroundColorProperty, "GridCellBackgroundColor"); } }
        /// <summary>
        /// Border colours, checkbox and selection colours, line thickness and all font values for
        /// cells are not set per column: they come only from the shared cell appearance and the
        /// theme key.
        /// </summary>
        public Color BorderColor { get { return (Color)GetValue(CellAppearance, DataGridItemAppearanceBase.BorderColorProperty, "GridCellBorderColor"); } }
        public Color BottomBorderColor { get { return (Color)GetValue(CellAppearance, CellAppearanceBase.BottomBorderColorProperty, "GridCellBottomBorderColor"); } }
        /// <summary>
        /// The type name is written in full because, inside this class, CellAppearance refers to
        /// the property above.
        /// </summary>
        public Color CheckBoxColor { get { return (Color)GetValue(CellAppearance, DevExpress.Maui.DataGrid.CellAppearance.CheckBoxColorProperty, "EditorStroke"); } }
        public Color CheckedCheckBoxColor { get { return (Color)GetValue(CellAppearance, DevExpress.Maui.DataGrid.CellAppearance.CheckedCheckBoxColorProperty, "PrimaryAccent"); } }
        public Color SelectionColor { get { return (Color)GetValue(CellAppearance, DevExpress.Maui.DataGrid.CellAppearance.SelectionColorProperty, "Item_Selection_Background"); } }
        public Color SelectionFontColor { get { return (Color)GetValue(CellAppearance, DevExpress.Maui.DataGrid.CellAppearance.SelectionFontColorProperty, "Default_Foreground"); } }
        public double HorizontalLineThickness { get { return (double)GetValue(CellAppearance, CellAppearanceBase.HorizontalLineThicknessProperty, "GridCellHorizontalLineThickness"); } }
        public double FontSize { get { return (double)GetValue(CellAppearance, DataGridItemAppearanceBase.FontSizeProperty, "GridCellFontSize"); } }
        public Color FontColor { get { return (Color)GetValue(CellAppearance, DataGridItemAppearanceBase.FontColorProperty, "Default_Foreground"); } }
        public string FontFamily { get { return (string)GetValue(CellAppearance, DataGridItemAppearanceBase.FontFamilyProperty, () => null); } }
        public FontAttributes FontAttributes { get { return (FontAttributes)GetValue(CellAppearance, DataGridItemAppearanceBase.FontAttributesProperty, "GridCellFontAttributes"); } }
        public TextDecorations TextDecorations { get { return (TextDecorations)GetValue(CellAppearance, DataGridItemAppearanceBase.TextDecorationsProperty, "GridCellTextDecorations"); } }
        public Thickness Padding { get { return (Thickness)GetValue(Element, GridColumn.PaddingProperty, CellAppearance, CellAppearanceBase.PaddingProperty, "GridCellPadding"); } }
        /// <summary>
        /// ImagePadding and CheckBoxPadding pass the same column-level PaddingProperty as Padding,
        /// so a column padding feeds all three. They differ only in the shared property and the
        /// key.
        /// </summary>
        public Thickness ImagePadding { get { return (Thickness)GetValue(Element, GridColumn.PaddingProperty, CellAppearance, DevExpress.Maui.DataGrid.CellAppearance.ImagePaddingProperty, "GridCellImagePadding"); } }
        public Thickness CheckBoxPadding {
            get { return (Thickness)GetValue(Element, GridColumn.PaddingProperty, CellAppearance, DevExpress.Maui.DataGrid.CellAppearance.CheckBoxPaddingProperty, "GridCellCheckBoxPadding"); }
        }
    }
}
