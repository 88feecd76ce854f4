/*
 * Adds horizontal line thickness, padding and bottom border color to the shared item styling. It
 * is the common base for the cell, column header, group row and total summary appearances.
 * Changing any of these options calls RaiseChanged.
 */
namespace DevExpress.Maui.DataGrid {
	using DevExpress.Maui.Core;
	using DevExpress.Maui.Core.Internal;
	using Microsoft.Maui;
	using Microsoft.Maui.Controls;
	using GraphicsColor = Microsoft.Maui.Graphics.Color;

	public abstract class CellAppearanceBase : DataGridItemAppearanceBase {
		/// <summary>
		/// Each class in the hierarchy keeps its own registrar for the properties it declares. As
		/// in the other classes, this registrar must be declared before those property fields.
		/// </summary>
		static readonly BindableRegistrar<CellAppearanceBase> registrar = BindableRegistrar.New<CellAppearanceBase>();
		public static readonly BindableProperty HorizontalLineThicknessProperty = registrar.Create(it => it.HorizontalLineThickness).WhenChanged(RaiseChanged).AsProperty();
		public double HorizontalLineThickness {
			get { return (double)GetValue(HorizontalLineThicknessProperty); }
			set { SetValue(HorizontalLineThicknessProperty, value); }
		}

		public static readonly BindableProperty PaddingProperty = registrar.Create(it => it.Padding).WithDefaultValue(default(Thickness)).WhenChanged(RaiseChanged).AsProperty();
		public Thickness Padding {
			get { return (Thickness)GetValue(PaddingProperty); }
			set { SetValue(PaddingProperty, value); }
		}

		public static readonly BindableProperty BottomBorderColorProperty = registrar.Create(it => it.BottomBorderColor).WhenChanged(RaiseChanged).AsProperty();
		public GraphicsColor BottomBorderColor {
			get { return (GraphicsColor)GetValue(BottomBorderColorProperty); }
			set { SetValue(BottomBorderColorProperty, value); }
		}
	}
}
