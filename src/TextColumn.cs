/*
 * A grid column for plain or masked text values, with an optional prefix and suffix. A non-empty
 * Mask makes it build a single-line TextEdit; otherwise it builds a MultilineEdit. Keyboard, Mask
 * and placeholder settings are copied onto the editor at setup. The edited value is the editor's
 * Text, and TextChanged is routed to different base handlers for data rows and the auto-filter
 * row. Affix styling properties fall back to the column's appearance unless they are set
 * explicitly.
 */
namespace DevExpress.Maui.DataGrid {
    using System;
    using System.ComponentModel;
    using DevExpress.Data.Utils;
    using DevExpress.Maui.Core;
    using DevExpress.Maui.Core.Internal;
    using DevExpress.Maui.DataGrid.Internal;
    using DevExpress.Maui.Editors;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    public class TextColumn : TextColumnBase {
        /// <summary>
        /// The defaults are read from TextEdit's own property defaults, so an untouched column
        /// leaves the editor's mask behaviour as the editor would have it.
        /// </summary>
        public static readonly BindableProperty MaskProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, string>(o => o.Mask, (string)TextEdit.MaskProperty.DefaultValue, BindingMode.OneWay);
        public static readonly BindableProperty MaskPlaceholderCharProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, char>(o => o.MaskPlaceholderChar, (char)TextEdit.MaskPlaceholderCharProperty.DefaultValue, BindingMode.OneWay);

        /// <summary>
        /// Defaults to TextEditBase's keyboard default for the same reason.
        /// </summary>
        public static readonly BindableProperty KeyboardProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, Keyboard>(o => o.Keyboard, (Keyboard)TextEditBase.KeyboardProperty.DefaultValue, BindingMode.OneWay);
        public static readonly BindableProperty SuffixProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, string>(t => t.Suffix, string.Empty, BindingMode.OneWay);
        public static readonly BindableProperty PrefixProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, string>(t => t.Prefix, string.Empty, BindingMode.OneWay);

        public static readonly BindableProperty AffixIndentProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, double>(t => t.AffixIndent, 0);

        public static readonly BindableProperty AffixFontAttributesProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, FontAttributes>(t => t.AffixFontAttributes, FontAttributes.None);
        /// <summary>
        /// A default of 0 here does not mean a zero-size font: the GetActualAffix methods ignore
        /// unset values and use the appearance instead.
        /// </summary>
        public static readonly BindableProperty AffixFontSizeProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, double>(t => t.AffixFontSize, 0);
        public static readonly BindableProperty AffixFontFamilyProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, string>(t => t.AffixFontFamily, null);
        public static readonly BindableProperty AffixColorProperty = BindingUtils.Instance.CreateBindableProperty<TextColumn, Color>(t => t.AffixColor, DXColor.Transparent);

        public string Mask {
            get => (string)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }
        public char MaskPlaceholderChar {
            get => (char)GetValue(MaskPlaceholderCharProperty);
            set => SetValue(MaskPlaceholderCharProperty, value);
        }
        public Keyboard Keyboard {
            get => (Keyboard)GetValue(KeyboardProperty);
            set => SetValue(KeyboardProperty, value);
        }
        public string Suffix {
            get => (string)GetValue(SuffixProperty);
            set => SetValue(SuffixProperty, value);
        }
        public string Prefix {
            get => (string)GetValue(PrefixProperty);
            set => SetValue(PrefixProperty, value);
        }
        public double AffixIndent {
            get => (double)GetValue(AffixIndentProperty);
            set => SetValue(AffixIndentProperty, value);
        }
        public FontAttributes AffixFontAttributes {
            get => (FontAttributes)GetValue(AffixFontAttributesProperty);
            set => SetValue(AffixFontAttributesProperty, value);
        }
        /// <summary>
        /// FontSizeConverter lets XAML give this as a named size as well as a number.
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double AffixFontSize {
            get => (double)GetValue(AffixFontSizeProperty);
            set => SetValue(AffixFontSizeProperty, value);
        }
        public string AffixFontFamily {
            get => (string)GetValue(AffixFontFamilyProperty);
            set => SetValue(AffixFontFamilyProperty, value);
        }
        public Color AffixColor {
            get => (Color)GetValue(AffixColorProperty);
            set => SetValue(AffixColorProperty, value);
        }

        /// <summary>
        /// Any non-empty mask forces a single-line editor, because only TextEdit takes a mask. Null
        /// or "" leaves multi-line editing on.
        /// </summary>
        internal bool IsSingleLine { get { return !string.IsNullOrEmpty(Mask); } }

        /// <summary>
        /// Each GetActualAffix method uses IsSet, not the value, to decide. An AffixFontSize set
        /// explicitly to 0 stays 0, while an unset one takes ActualAppearance.FontSize.
        /// </summary>
        internal double GetActualAffixFontSize() {
            return IsSet(AffixFontSizeProperty) ? AffixFontSize : ActualAppearance.FontSize;
        }
        internal string GetActualAffixFontFamily() {
            return IsSet(AffixFontFamilyProperty) ? AffixFontFamily : ActualAppearance.FontFamily;
        }
        internal Color GetActualAffixColor() {
            return IsSet(AffixColorProperty) ? AffixColor : ActualAppearance.FontColor;
        }
        internal FontAttributes GetActualAffixFontAttributes() {
            return IsSet(AffixFontAttributesProperty) ? AffixFontAttributes : ActualAppearance.FontAttributes;
        }

        /// <summary>
        /// Editor type follows IsSingleLine. For example, Mask "000" gives a TextEdit and an empty
        /// Mask gives a MultilineEdit.
        /// </summary>
        protected override VisualElement CreateEditorCore(bool isAutoRow) {
            if(IsSingleLine)
                return new TextEdit();
            return new MultilineEdit();
        }
        /// <summary>
        /// Keyboard applies to either editor type. Mask and MaskPlaceholderChar go only to a
        /// TextEdit, which is the type built whenever a mask is present.
        /// </summary>
        protected override void SetupEditor(VisualElement editableView, bool isAutoRow) {
            base.SetupEditor(editableView, isAutoRow);
            var actualEditableView = (TextEditBase)editableView;
            actualEditableView.Keyboard = Keyboard;
            if(actualEditableView is TextEdit textEdit) {
                textEdit.Mask = Mask;
                textEdit.MaskPlaceholderChar = MaskPlaceholderChar;
            }
        }
        /// <summary>
        /// Data-row edits raise OnValueChanged and auto-filter-row edits raise
        /// OnEditorValueChanged. Each handler goes through a WeakEventHandler whose callback
        /// detaches it from TextChanged.
        /// </summary>
        protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) {
            var actualEditableView = (TextEditBase)editableView;
            if(!isAutoRow) {
                actualEditableView.TextChanged += new WeakEventHandler<TextColumn, EventArgs, EventHandler>(this,
                    (x, s, e) => x.OnValueChanged(s, e), (wh, x) => ((TextEditBase)x).TextChanged -= wh.Handler,
                    wh => wh.OnEvent).Handler;
            } else {
                actualEditableView.TextChanged += new WeakEventHandler<TextColumn, EventArgs, EventHandler>(this,
                    (x, s, e) => x.OnEditorValueChanged((VisualElement)s), (wh, x) => ((TextEditBase)x).TextChanged -= wh.Handler,
                    wh => wh.OnEvent).Handler;
            }
        }
        internal override object GetEditValue(VisualElement editableView) {
            return ((TextEditBase)editableView).Text;
        }
        /// <summary>
        /// Null becomes null Text; other values are shown through ToString.
        /// </summary>
        internal override void UpdateEditableViewContent(VisualElement editableView, object value) {
            ((TextEditBase)editableView).Text = value?.ToString();
        }
        /// <summary>
        /// The direct cast expects the TextEditBase built by CreateEditorCore. After focusing, the
        /// caret goes after the last character when there is text, such as position 5 for "hello".
        /// </summary>
        internal override void OnOpenEditableView(VisualElement editableView) {
            InputHelper.FocusFirstFocusable(editableView, true);
            var textedit = (TextEditBase)editableView;
            if(!string.IsNullOrEmpty(textedit.Text))
                textedit.CursorPosition = textedit.Text.Length;
        }
        internal override void Accept(IGridColumnVisitor visitor) {
            visitor.Visit(this);
        }
    }
}
