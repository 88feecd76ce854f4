/*
 * Column header styling uses exactly the options inherited from CellAppearanceBase.
 */
namespace DevExpress.Maui.DataGrid {
	using DevExpress.Maui.Core;
	using DevExpress.Maui.Core.Internal;
	using GraphicsColor = Microsoft.Maui.Graphics.Color;
	public class ColumnHeaderAppearance : CellAppearanceBase {
	}
}
