/*
 * Supplies the edit form's effective appearance values. Each getter passes an EditFormView (or
 * VisualElement) bindable property and a named theme key to the inherited GetValue, then casts the
 * result to the property's type. Some keys are shared: ErrorFontSize uses the same key as
 * FontSize, and CheckedCheckBoxColor uses the general accent key.
 */
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.DataGrid {
    public class EditFormActualAppearance : DataGridViewActualAppearanceBase {
        internal EditFormActualAppearance(IAppearanceOwner owner) : base(owner) { }
        /// <summary>
        /// Narrows the owner to EditFormView; if the owner is any other type, reading Element
        /// throws InvalidCastException.
        /// </summary>
        protected override EditFormView Element { get { return (EditFormView)base.Element; } }
        public Color BackgroundColor { get { return (Color)GetValue(VisualElement.BackgroundColorProperty, "EditFormBackgroundColor"); } }
        public Thickness Padding { get { return (Thickness)GetValue(EditFormView.PaddingProperty, "EditFormViewPadding"); } }
        public Thickness ItemPadding { get { return (Thickness)GetValue(EditFormView.ItemPaddingProperty, "EditFormViewItemPadding"); } }
        public double FontSize { get { return (double)GetValue(EditFormView.FontSizeProperty, "EditFormViewFontSize"); } }
        public Color CheckedCheckBoxColor { get { return (Color)GetValue(EditFormView.CheckedCheckBoxColorProperty, "PrimaryAccent"); } }
        public Color CheckBoxColor { get { return (Color)GetValue(EditFormView.CheckBoxColorProperty, "EditorStroke"); } }
        public Color FontColor { get { return (Color)GetValue(EditFormView.FontColorProperty, "Default_Foreground"); } }
        public double ErrorFontSize { get { return (double)GetValue(EditFormView.ErrorFontSizeProperty, "EditFormViewFontSize"); } }
        public Color ErrorFontColor { get { return (Color)GetValue(EditFormView.ErrorFontColorProperty, "Validation_Error"); } }
        public string ErrorFontFamily { get { return (string)GetValue(EditFormView.ErrorFontFamilyProperty, "EditFormFontFamily"); } }
    }
}
