/*
 * Exposes read-only styling values for a DataGridView in three groups: grid-wide values, group row
 * values and total summary values. The grid-wide getters pass one of the grid's own bindable
 * properties and a string key to the base class's GetValue. The group row and total summary
 * getters first pass the appearance object the grid currently holds, then a property identifier
 * declared on DataGridItemAppearanceBase or CellAppearanceBase, then a key. Each getter casts the
 * returned object to its declared type, and nothing is cached here.
 */
namespace DevExpress.Maui.DataGrid {
	using DevExpress.Maui.Core;
	using DevExpress.Maui.DataGrid.Internal;
	using Microsoft.Maui;
	using Microsoft.Maui.Controls;
	using Graphics = Microsoft.Maui.Graphics;

	public class DataGridViewActualAppearance : DataGridViewActualAppearanceBase {
		/// <summary>
		/// Internal, so only code in this assembly can build one for an appearance owner; the owner
		/// is passed straight to the base constructor.
		/// </summary>
		internal DataGridViewActualAppearance(Core.Internal.IAppearanceOwner owner)
			: base(owner) {
		}
		/// <summary>
		/// Narrows the base Element to DataGridView with an explicit cast, which throws
		/// InvalidCastException if the owner's element is any other type. The group row and total
		/// summary getters reach their appearance objects through this property.
		/// </summary>
		protected override DataGridView Element { get { return (DataGridView)base.Element; } }

		/// <summary>
		/// Reads the standard VisualElement.BackgroundColorProperty rather than a property declared
		/// on DataGridView, paired with a grid-specific key.
		/// </summary>
		public Graphics.Color BackgroundColor { get { return (Graphics.Color)GetValue(VisualElement.BackgroundColorProperty, "GridBackgroundColor"); } }
		public Graphics.Color BorderColor { get { return (Graphics.Color)GetValue(DataGridView.BorderColorProperty, "GridBorderColor"); } }
		public Thickness BorderThickness { get { return (Thickness)GetValue(DataGridView.BorderThicknessProperty, "GridBorderThickness"); } }
		public double FixedColumnSeparatorThickness { get { return (double)GetValue(DataGridView.FixedColumnSeparatorThicknessProperty, "GridFixedColumnSeparatorWidth"); } }
		public double VerticalLineThickness { get { return (double)GetValue(DataGridView.VerticalLineThicknessProperty, "GridVerticalLineThickness"); } }
		/// <summary>
		/// Keys need not match the property name; the indicator color is paired with PrimaryAccent.
		/// </summary>
		public Graphics.Color IndicatorColor { get { return (Graphics.Color)GetValue(DataGridView.IndicatorColorProperty, "PrimaryAccent"); } }
		public Graphics.Color RowDragPreviewShadowColor { get { return (Graphics.Color)GetValue(DataGridView.RowDragPreviewShadowColorProperty, "GridRowDragPreviewShadowColor"); } }
		public Graphics.Color FilterIconColor { get { return (Graphics.Color)GetValue(DataGridView.FilterIconColorProperty, "FilterIconColor"); } }

		/// <summary>
		/// Element.GroupRowAppearance is read on every call, so replacing the grid's group row
		/// appearance takes effect on the next read. The key NeutralBackground is shared with the
		/// total summary background.
		/// </summary>
		public Graphics.Color GroupRowBackgroundColor { get { return (Graphics.Color)GetValue(Element.GroupRowAppearance, DataGridItemAppearanceBase.BackgroundColorProperty, "NeutralBackground"); } }
		public Graphics.Color GroupRowBorderColor { get { return (Graphics.Color)GetValue(Element.GroupRowAppearance, DataGridItemAppearanceBase.BorderColorProperty, "GridGroupRowBorderColor"); } }
		public Graphics.Color GroupRowBottomBorderColor { get { return (Graphics.Color)GetValue(Element.GroupRowAppearance, CellAppearanceBase.BottomBorderColorProperty, "GridGroupRowBottomBorderColor"); } }
		/// <summary>
		/// Font family is the one case where a factory returning null is passed instead of a string
		/// key. The string cast accepts a null result.
		/// </summary>
		public string GroupRowFontFamily { get { return (string)GetValue(Element.GroupRowAppearance, DataGridItemAppearanceBase.FontFamilyProperty, () => null); } }
		public double GroupRowFontSize { get { return (double)GetValue(Element.GroupRowAppearance, DataGridItemAppearanceBase.FontSizeProperty, "GridGroupRowFontSize"); } }
		public double GroupRowHorizontalLineThickness { get { return (double)GetValue(Element.GroupRowAppearance, CellAppearanceBase.HorizontalLineThicknessProperty, "GridGroupRowHorizontalLineThickness"); } }
		public Thickness GroupRowPadding { get { return (Thickness)GetValue(Element.GroupRowAppearance, CellAppearanceBase.PaddingProperty, "GridGroupRowPadding"); } }
		public FontAttributes GroupRowFontAttributes { get { return (FontAttributes)GetValue(Element.GroupRowAppearance, DataGridItemAppearanceBase.FontAttributesProperty, "GridGroupRowFontAttributes"); } }
		/// <summary>
		/// The group row and total summary font colors are both paired with the same key,
		/// Default_Foreground.
		/// </summary>
		public Graphics.Color GroupRowFontColor { get { return (Graphics.Color)GetValue(Element.GroupRowAppearance, DataGridItemAppearanceBase.FontColorProperty, "Default_Foreground"); } }
		public TextDecorations GroupRowTextDecorations { get { return (TextDecorations)GetValue(Element.GroupRowAppearance, DataGridItemAppearanceBase.TextDecorationsProperty, "GridGroupRowTextDecorations"); } }

		/// <summary>
		/// Mirrors the group row block property for property, reading from
		/// Element.TotalSummaryAppearance. Its keys are its own apart from the two shared ones.
		/// </summary>
		public Graphics.Color TotalSummaryBackgroundColor { get { return (Graphics.Color)GetValue(Element.TotalSummaryAppearance, DataGridItemAppearanceBase.BackgroundColorProperty, "NeutralBackground"); } }
		public Graphics.Color TotalSummaryBorderColor { get { return (Graphics.Color)GetValue(Element.TotalSummaryAppearance, DataGridItemAppearanceBase.BorderColorProperty, "GridTotalSummaryBorderColor"); } }
		public Graphics.Color TotalSummaryBottomBorderColor { get { return (Graphics.Color)GetValue(Element.TotalSummaryAppearance, CellAppearanceBase.BottomBorderColorProperty, "GridTotalSummaryBottomBorderColor"); } }
		public string TotalSummaryFontFamily { get { return (string)GetValue(Element.TotalSummaryAppearance, DataGridItemAppearanceBase.FontFamilyProperty, () => null); } }
		public double TotalSummaryFontSize { get { return (double)GetValue(Element.TotalSummaryAppearance, DataGridItemAppearanceBase.FontSizeProperty, "GridTotalSummaryFontSize"); } }
		public double TotalSummaryHorizontalLineThickness { get { return (double)GetValue(Element.TotalSummaryAppearance, CellAppearanceBase.HorizontalLineThicknessProperty, "GridTotalSummaryHorizontalLineThickness"); } }
		public Thickness TotalSummaryPadding { get { return (Thickness)GetValue(Element.TotalSummaryAppearance, CellAppearanceBase.PaddingProperty, "GridTotalSummaryPadding"); } }
		public FontAttributes TotalSummaryFontAttributes { get { return (FontAttributes)GetValue(Element.TotalSummaryAppearance, DataGridItemAppearanceBase.FontAttributesProperty, "GridTotalSummaryFontAttributes"); } }
		public TextDecorations TotalSummaryTextDecorations { get { return (TextDecorations)GetValue(Element.TotalSummaryAppearance, DataGridItemAppearanceBase.TextDecorationsProperty, "GridTotalSummaryTextDecorations"); } }
		public Graphics.Color TotalSummaryFontColor { get { return (Graphics.Color)GetValue(Element.TotalSummaryAppearance, DataGridItemAppearanceBase.FontColorProperty, "Default_Foreground"); } }
	}
}
