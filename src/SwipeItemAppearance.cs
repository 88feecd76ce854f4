/*
 * Styles swipe items with the shared item options plus a Width. It derives from
 * DataGridItemAppearanceBase directly, so it has no padding, line or bottom border options.
 * Changes to Width also call RaiseChanged.
 */
namespace DevExpress.Maui.DataGrid {
	using DevExpress.Maui.Core;
	using DevExpress.Maui.Core.Internal;
	using Microsoft.Maui.Controls;
	using GraphicsColor = Microsoft.Maui.Graphics.Color;

	public class SwipeItemAppearance : DataGridItemAppearanceBase {
		static readonly BindableRegistrar<SwipeItemAppearance> registrar = BindableRegistrar.New<SwipeItemAppearance>();
		public static readonly BindableProperty WidthProperty = registrar.Create(it => it.Width).WhenChanged(RaiseChanged).AsProperty();
		public double Width {
			get { return (double)GetValue(WidthProperty); }
			set { SetValue(WidthProperty, value); }
		}
	}
}
