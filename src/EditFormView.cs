/*
 * Describes a grid edit form: the owning grid, the edited item, paddings, and the fonts and colors
 * used for labels, checkboxes and error text. Each setting is a bindable property with a default
 * value. Commit and UpdateValidation pass straight to an EditFormController that is assigned from
 * outside, and they do nothing while it is null. The view creates its ActualAppearance with itself
 * as owner, and its IAppearanceOwner implementation reports IsLoaded and ignores appearance-change
 * notifications.
 */
using System.ComponentModel;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace DevExpress.Maui.DataGrid {
    public class EditFormView : Microsoft.Maui.Controls.View, IAppearanceOwner {
        /// <summary>
        /// Created once in the constructor with this view as its owner, and never replaced
        /// afterwards.
        /// </summary>
        public EditFormActualAppearance ActualAppearance { get; }
        public EditFormView() {
			ActualAppearance = new EditFormActualAppearance(this);
        }
        /// <summary>
        /// Backed by DataGridViewProperty, which binds OneWay and defaults to null.
        /// </summary>
        public DataGridView DataGridView {
            get { return (DataGridView)GetValue(DataGridViewProperty); }
            set { SetValue(DataGridViewProperty, value); }
        }
        /// <summary>
        /// Holds the object being edited; it binds OneWay and defaults to null.
        /// </summary>
        public object Item {
            get { return GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }
        public Microsoft.Maui.Thickness Padding {
            get { return (Microsoft.Maui.Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }
        public Microsoft.Maui.Thickness ItemPadding {
            get { return (Microsoft.Maui.Thickness)GetValue(ItemPaddingProperty); }
            set { SetValue(ItemPaddingProperty, value); }
        }

        public Color CheckBoxColor {
            get { return (Color)GetValue(CheckBoxColorProperty); }
            set { SetValue(CheckBoxColorProperty, value); }
        }
        public Color CheckedCheckBoxColor {
            get { return (Color)GetValue(CheckedCheckBoxColorProperty); }
            set { SetValue(CheckedCheckBoxColorProperty, value); }
        }
        public Color FontColor {
            get { return (Color)GetValue(FontColorProperty); }
            set { SetValue(FontColorProperty, value); }
        }
        public double FontSize {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }
        public string FontFamily {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }
        public Microsoft.Maui.Controls.FontAttributes FontAttributes {
            get { return (Microsoft.Maui.Controls.FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        public Color ErrorFontColor {
            get { return (Color)GetValue(ErrorFontColorProperty); }
            set { SetValue(ErrorFontColorProperty, value); }
        }
        public double ErrorFontSize {
            get { return (double)GetValue(ErrorFontSizeProperty); }
            set { SetValue(ErrorFontSizeProperty, value); }
        }
        public string ErrorFontFamily {
            get { return (string)GetValue(ErrorFontFamilyProperty); }
            set { SetValue(ErrorFontFamilyProperty, value); }
        }
        public Microsoft.Maui.Controls.FontAttributes ErrorFontAttributes {
            get { return (Microsoft.Maui.Controls.FontAttributes)GetValue(ErrorFontAttributesProperty); }
            set { SetValue(ErrorFontAttributesProperty, value); }
        }
        /// <summary>
        /// ErrorTopOffset and ErrorMinBottomOffset default to 2 and 10 respectively.
        /// </summary>
        public double ErrorTopOffset {
            get { return (double)GetValue(ErrorTopOffsetProperty); }
            set { SetValue(ErrorTopOffsetProperty, value); }
        }
        public double ErrorMinBottomOffset {
            get { return (double)GetValue(ErrorMinBottomOffsetProperty); }
            set { SetValue(ErrorMinBottomOffsetProperty, value); }
        }
        public Microsoft.Maui.TextDecorations TextDecorations {
            get { return (Microsoft.Maui.TextDecorations)GetValue(TextDecorationsProperty); }
            set { SetValue(TextDecorationsProperty, value); }
        }
        /// <summary>
        /// A plain CLR property rather than a bindable one, so assigning it raises no
        /// property-change notification.
        /// </summary>
        public EditRowViewModel ViewModel { get; set; }
        [Browsable(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public Internal.IEditFormController EditFormController { get; set; }
        public void Commit() {
            // The null-conditional call makes Commit a no-op when no controller is attached.
            EditFormController?.Commit();
        }
        public void UpdateValidation() {
            EditFormController?.UpdateValidation();
        }
        #region IAppearanceOwner
        /// <summary>
        /// Appearance and theme changes trigger no work in this view.
        /// </summary>
        void IAppearanceOwner.OnAppearanceChanged(bool isThemeChanged) {
        }
        /// <summary>
        /// Exposes the view's own IsLoaded state through the interface.
        /// </summary>
        bool IAppearanceOwner.IsLoaded { get { return IsLoaded; } }
        #endregion
        /// <summary>
        /// Both the grid and item properties use OneWay binding, so values flow from the binding
        /// source into the view only.
        /// </summary>
        public static readonly Microsoft.Maui.Controls.BindableProperty DataGridViewProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, DataGridView>(o => o.DataGridView, null, Microsoft.Maui.Controls.BindingMode.OneWay);
        public static readonly Microsoft.Maui.Controls.BindableProperty ItemProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, object>(o => o.Item, null, Microsoft.Maui.Controls.BindingMode.OneWay);

        /// <summary>
        /// Color properties default to DXColor.Default.
        /// </summary>
        public static readonly Microsoft.Maui.Controls.BindableProperty CheckedCheckBoxColorProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Color>(o => o.CheckedCheckBoxColor, DXColor.Default);
        public static readonly Microsoft.Maui.Controls.BindableProperty CheckBoxColorProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Color>(o => o.CheckBoxColor, DXColor.Default);

        /// <summary>
        /// Both paddings default to a Thickness with all sides zero.
        /// </summary>
        public static readonly Microsoft.Maui.Controls.BindableProperty PaddingProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Microsoft.Maui.Thickness>(o => o.Padding, new Microsoft.Maui.Thickness());
        public static readonly Microsoft.Maui.Controls.BindableProperty ItemPaddingProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Microsoft.Maui.Thickness>(o => o.ItemPadding, new Microsoft.Maui.Thickness());
        public static readonly Microsoft.Maui.Controls.BindableProperty FontColorProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Color>(o => o.FontColor, DXColor.Default);
        /// <summary>
        /// FontSize defaults to 0, FontFamily to an empty string and FontAttributes to None; the
        /// error font properties below use the same defaults.
        /// </summary>
        public static readonly Microsoft.Maui.Controls.BindableProperty FontSizeProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, double>(o => o.FontSize, 0);
        public static readonly Microsoft.Maui.Controls.BindableProperty FontFamilyProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, string>(o => o.FontFamily, string.Empty);
        public static readonly Microsoft.Maui.Controls.BindableProperty FontAttributesProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Microsoft.Maui.Controls.FontAttributes>(o => o.FontAttributes, Microsoft.Maui.Controls.FontAttributes.None);

        public static readonly Microsoft.Maui.Controls.BindableProperty ErrorFontColorProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Color>(o => o.ErrorFontColor, DXColor.Default);
        public static readonly Microsoft.Maui.Controls.BindableProperty ErrorFontSizeProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, double>(o => o.ErrorFontSize, 0);
        public static readonly Microsoft.Maui.Controls.BindableProperty ErrorFontFamilyProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, string>(o => o.ErrorFontFamily, string.Empty);
        public static readonly Microsoft.Maui.Controls.BindableProperty ErrorFontAttributesProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Microsoft.Maui.Controls.FontAttributes>(o => o.ErrorFontAttributes, Microsoft.Maui.Controls.FontAttributes.None);
        public static readonly Microsoft.Maui.Controls.BindableProperty ErrorTopOffsetProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, double>(o => o.ErrorTopOffset, 2);
        public static readonly Microsoft.Maui.Controls.BindableProperty ErrorMinBottomOffsetProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, double>(o => o.ErrorMinBottomOffset, 10);

        /// <summary>
        /// TextDecorations defaults to None.
        /// </summary>
        public static readonly Microsoft.Maui.Controls.BindableProperty TextDecorationsProperty = BindingUtils.Instance.CreateBindableProperty<EditFormView, Microsoft.Maui.TextDecorations>(o => o.TextDecorations, Microsoft.Maui.TextDecorations.None);
    }
}
