/*
 * Defines an abstract grid column that adds text-appearance and text-editor settings as bindable
 * properties. The font, decoration and line-break properties call RaiseAfterPropertyChanged with
 * their own name when they change. ClearIconVisibility and PlaceholderText register no change
 * callback. SetupEditor takes an EditBase editor and strips its box chrome, aligns it to the
 * column's content alignment and applies the padding and font values from ActualAppearance.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using DevExpress.Data;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.Editors;
using DevExpress.Maui.Editors.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.DataGrid {
    public abstract class TextColumnBase : GridColumn {
        /// <summary>
        /// Each change callback passes its own property name, so listeners can tell which
        /// appearance setting changed.
        /// </summary>
        public static readonly BindableProperty FontColorProperty = BindingUtils.Instance.CreateBindableProperty<TextColumnBase, Color>((o) => o.FontColor, DXColor.Default, (x, o, n) => { (x as TextColumnBase).RaiseAfterPropertyChanged(nameof(FontColor)); });
        public Color FontColor {
            get { return (Color)GetValue(FontColorProperty); }
            set { SetValue(FontColorProperty, value); }
        }
        /// <summary>
        /// The default of 0.0 is stored as is and has no unit conversion here.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindingUtils.Instance.CreateBindableProperty<TextColumnBase, double>((o) => o.FontSize, 0.0, (x, o, n) => { (x as TextColumnBase).RaiseAfterPropertyChanged(nameof(FontSize)); });
        /// <summary>
        /// Lets XAML set the size from a string, including named sizes, through the MAUI
        /// FontSizeConverter.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(FontSizeConverter))]
        public double FontSize {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }
        public static readonly BindableProperty FontFamilyProperty = BindingUtils.Instance.CreateBindableProperty<TextColumnBase, string>((o) => o.FontFamily, string.Empty, (x, o, n) => { (x as TextColumnBase).RaiseAfterPropertyChanged(nameof(FontFamily)); });
        public string FontFamily {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }
        public static readonly BindableProperty FontAttributesProperty = BindingUtils.Instance.CreateBindableProperty<TextColumnBase, FontAttributes>((o) => o.FontAttributes, default(FontAttributes), (x, o, n) => { (x as TextColumnBase).RaiseAfterPropertyChanged(nameof(FontAttributes)); });
        public FontAttributes FontAttributes {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }
        public static readonly BindableProperty TextDecorationsProperty = BindingUtils.Instance.CreateBindableProperty<TextColumnBase, TextDecorations>((o) => o.TextDecorations, default(TextDecorations), (x, o, n) => { (x as TextColumnBase).RaiseAfterPropertyChanged(nameof(TextDecorations)); });
        public TextDecorations TextDecorations {
            get { return (TextDecorations)GetValue(TextDecorationsProperty); }
            set { SetValue(TextDecorationsProperty, value); }
        }
        public static readonly BindableProperty LineBreakModeProperty = BindingUtils.Instance.CreateBindableProperty<TextColumnBase, LineBreakMode>((o) => o.LineBreakMode, LineBreakMode.WordWrap, (x, o, n) => { (x as TextColumnBase).RaiseAfterPropertyChanged(nameof(LineBreakMode)); });
        public LineBreakMode LineBreakMode {
            get { return (LineBreakMode)GetValue(LineBreakModeProperty); }
            set { SetValue(LineBreakModeProperty, value); }
        }
        /// <summary>
        /// No change callback is registered here; the value is read when SetupEditor configures an
        /// editor.
        /// </summary>
        public static readonly BindableProperty ClearIconVisibilityProperty = BindingUtils.Instance.CreateBindableProperty<TextColumnBase, IconVisibility>(t => t.ClearIconVisibility, IconVisibility.Auto);
        public IconVisibility ClearIconVisibility {
            get { return (IconVisibility)GetValue(ClearIconVisibilityProperty); }
            set { SetValue(ClearIconVisibilityProperty, value); }
        }
        public static readonly BindableProperty PlaceholderTextProperty = BindingUtils.Instance.CreateBindableProperty<TextColumnBase, string>((t) => t.PlaceholderText, string.Empty);
        public string PlaceholderText {
            get { return (string)GetValue(PlaceholderTextProperty); }
            set { SetValue(PlaceholderTextProperty, value); }
        }
        /// <summary>
        /// The cast throws InvalidCastException unless the editor created by the subclass derives
        /// from EditBase.
        /// </summary>
        protected override void SetupEditor(VisualElement editableView, bool isAutoRow) {
            EditBase editor = (EditBase)editableView;
            // Zero minimum height, borders and corner radius, and hidden icons, leave only the
            // text area inside the cell.
            editor.BoxMinHeight = 0;
            // Padding comes from ActualAppearance rather than from a column property.
            editor.BoxPadding = ActualAppearance.Padding;
            editor.BorderThickness = 0;
            editor.FocusedBorderThickness = 0;
            editor.CornerRadius = 0.0;
            editor.IsStartIconVisible = false;
            editor.IsEndIconVisible = false;
            editor.IsErrorIconVisible = false;

            // Text alignment follows the column's content alignment, and the editor fills the cell
            // vertically.
            editor.TextHorizontalAlignment = HorizontalContentAlignment;
            editor.TextVerticalAlignment = VerticalContentAlignment;
            editor.VerticalOptions = LayoutOptions.Fill;
            editor.IconVerticalAlignment = LayoutAlignment.Center;

            // Color, size and family are read from ActualAppearance, not from the FontColor,
            // FontSize and FontFamily properties declared above.
            editor.TextColor = ActualAppearance.FontColor;
            editor.TextFontSize = ActualAppearance.FontSize;
            editor.TextFontFamily = ActualAppearance.FontFamily;

            // Auto-row editors always show the clear icon, whatever ClearIconVisibility is set to.
            editor.ClearIconVisibility = isAutoRow ? IconVisibility.Always : ClearIconVisibility;
            editor.PlaceholderText = PlaceholderText;
        }
    }
}
