/*
 * Group row styling uses exactly the options inherited from CellAppearanceBase.
 */
namespace DevExpress.Maui.DataGrid {
	using DevExpress.Maui.Core;
	using DevExpress.Maui.Core.Internal;
	public class GroupRowAppearance : CellAppearanceBase {
	}
}
