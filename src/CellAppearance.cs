/*
 * Holds cell styling options beyond those of CellAppearanceBase: check box colors for the
 * unchecked and checked states, selection background and text colors, and the padding around
 * images and check boxes. Each option is a bindable property whose change handler is RaiseChanged,
 * so an owner listening to this appearance can react when any one of them changes.
 */
namespace DevExpress.Maui.DataGrid {
	using DevExpress.Maui.Core;
	using DevExpress.Maui.Core.Internal;
	using Microsoft.Maui;
	using Microsoft.Maui.Controls;
	using GraphicsColor = Microsoft.Maui.Graphics.Color;

	public class CellAppearance : CellAppearanceBase {
		/// <summary>
		/// This must stay above the property fields. Static initializers run in textual order, so a
		/// registrar declared later would still be null when Create is called, and type
		/// initialization would fail.
		/// </summary>
		static readonly BindableRegistrar<CellAppearance> registrar = BindableRegistrar.New<CellAppearance>();
		public static readonly BindableProperty CheckBoxColorProperty = registrar.Create(it => it.CheckBoxColor).WhenChanged(RaiseChanged).AsProperty();
		public GraphicsColor CheckBoxColor {
			get { return (GraphicsColor)GetValue(CheckBoxColorProperty); }
			set { SetValue(CheckBoxColorProperty, value); }
		}

		public static readonly BindableProperty CheckedCheckBoxColorProperty = registrar.Create(it => it.CheckedCheckBoxColor).WhenChanged(RaiseChanged).AsProperty();
		public GraphicsColor CheckedCheckBoxColor {
			get { return (GraphicsColor)GetValue(CheckedCheckBoxColorProperty); }
			set { SetValue(CheckedCheckBoxColorProperty, value); }
		}

		public static readonly BindableProperty SelectionColorProperty = registrar.Create(it => it.SelectionColor).WhenChanged(RaiseChanged).AsProperty();
		public GraphicsColor SelectionColor {
			get { return (GraphicsColor)GetValue(SelectionColorProperty); }
			set { SetValue(SelectionColorProperty, value); }
		}

		public static readonly BindableProperty SelectionFontColorProperty = registrar.Create(it => it.SelectionFontColor).WhenChanged(RaiseChanged).AsProperty();
		public GraphicsColor SelectionFontColor {
			get { return (GraphicsColor)GetValue(SelectionFontColorProperty); }
			set { SetValue(SelectionFontColorProperty, value); }
		}

		/// <summary>
		/// Unlike the color properties, the padding properties give an explicit default: a
		/// Thickness of zero on every side.
		/// </summary>
		public static readonly BindableProperty ImagePaddingProperty = registrar.Create(it => it.ImagePadding).WithDefaultValue(default(Thickness)).WhenChanged(RaiseChanged).AsProperty();
		public Thickness ImagePadding {
			get { return (Thickness)GetValue(ImagePaddingProperty); }
			set { SetValue(ImagePaddingProperty, value); }
		}

		public static readonly BindableProperty CheckBoxPaddingProperty = registrar.Create(it => it.CheckBoxPadding).WithDefaultValue(default(Thickness)).WhenChanged(RaiseChanged).AsProperty();
		public Thickness CheckBoxPadding {
			get { return (Thickness)GetValue(CheckBoxPaddingProperty); }
			set { SetValue(CheckBoxPaddingProperty, value); }
		}
	}
}
