/*
 * Defines the styling options shared by every grid item appearance: background and border colors,
 * text decorations, and font size, color, family and attributes. Every option is a bindable
 * property with RaiseChanged as its change handler, so a subclass only adds its own options and
 * inherits the same notification path. DataGridViewActualAppearance passes the static property
 * fields declared here as identifiers when it reads group row and total summary values.
 */
namespace DevExpress.Maui.DataGrid {
	using Microsoft.Maui;
	using Microsoft.Maui.Controls;
	using DevExpress.Maui.Core;
	using DevExpress.Maui.Core.Internal;
	using GraphicsColor = Microsoft.Maui.Graphics.Color;

	public abstract class DataGridItemAppearanceBase : AppearanceBase {
		/// <summary>
		/// Registers the properties against this abstract type, so a single set of identifiers
		/// below serves instances of every subclass.
		/// </summary>
		static readonly BindableRegistrar<DataGridItemAppearanceBase> registrar = BindableRegistrar.New<DataGridItemAppearanceBase>();
		public static readonly BindableProperty BackgroundColorProperty = registrar.Create(it => it.BackgroundColor).WhenChanged(RaiseChanged).AsProperty();
		public GraphicsColor BackgroundColor {
			get { return (GraphicsColor)GetValue(BackgroundColorProperty); }
			set { SetValue(BackgroundColorProperty, value); }
		}

		public static readonly BindableProperty BorderColorProperty = registrar.Create(it => it.BorderColor).WhenChanged(RaiseChanged).AsProperty();
		public GraphicsColor BorderColor {
			get { return (GraphicsColor)GetValue(BorderColorProperty); }
			set { SetValue(BorderColorProperty, value); }
		}

		public static readonly BindableProperty TextDecorationsProperty = registrar.Create(it => it.TextDecorations).WhenChanged(RaiseChanged).AsProperty();
		public TextDecorations TextDecorations {
			get { return (TextDecorations)GetValue(TextDecorationsProperty); }
			set { SetValue(TextDecorationsProperty, value); }
		}

		public static readonly BindableProperty FontSizeProperty = registrar.Create(it => it.FontSize).WhenChanged(RaiseChanged).AsProperty();
		public double FontSize {
			get { return (double)GetValue(FontSizeProperty); }
			set { SetValue(FontSizeProperty, value); }
		}

		public static readonly BindableProperty FontColorProperty = registrar.Create(it => it.FontColor).WhenChanged(RaiseChanged).AsProperty();
		public GraphicsColor FontColor {
			get { return (GraphicsColor)GetValue(FontColorProperty); }
			set { SetValue(FontColorProperty, value); }
		}

		public static readonly BindableProperty FontFamilyProperty = registrar.Create(it => it.FontFamily).WhenChanged(RaiseChanged).AsProperty();
		/// <summary>
		/// FontFamily is the only option here with a reference type, so its getter's cast accepts a
		/// null value. Casts to value-typed options such as FontSize cannot accept null.
		/// </summary>
		public string FontFamily {
			get { return (string)GetValue(FontFamilyProperty); }
			set { SetValue(FontFamilyProperty, value); }
		}

		public static readonly BindableProperty FontAttributesProperty = registrar.Create(it => it.FontAttributes).WhenChanged(RaiseChanged).AsProperty();
		public FontAttributes FontAttributes {
			get { return (FontAttributes)GetValue(FontAttributesProperty); }
			set { SetValue(FontAttributesProperty, value); }
		}
	}
}
