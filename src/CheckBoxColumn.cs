/*
 * Shows a grid column's values as check boxes. The column creates a check editor, sets it up from
 * its own settings and appearance, passes it the cell value as a nullable bool, and reads
 * IsChecked back as the edited value. When the editor's check state changes, one of two column
 * handlers runs, chosen by whether the editor belongs to the auto row.
 */
namespace DevExpress.Maui.DataGrid {
    using DevExpress.Data.Utils;
    using DevExpress.Maui.Core;
    using DevExpress.Maui.Core.Internal;
    using DevExpress.Maui.DataGrid.Internal;
    using DevExpress.Maui.Editors;
    using Microsoft.Maui.Controls;

    public class CheckBoxColumn : GridColumn {
        /// <summary>
        /// Defaults to false. SetupEditor ignores it for auto-row editors, which always allow
        /// indeterminate input.
        /// </summary>
        public static readonly BindableProperty AllowIndeterminateInputProperty = BindingUtils.Instance.CreateBindableProperty<CheckBoxColumn, bool>(t => t.AllowIndeterminateInput, false, BindingMode.OneWay);
        public bool AllowIndeterminateInput {
            get { return (bool)GetValue(AllowIndeterminateInputProperty); }
            set { SetValue(AllowIndeterminateInputProperty, value); }
        }
        protected override DataFilterCondition DefaultAutoFilterCondition { get { return DataFilterCondition.Equals; } }
        protected override Microsoft.Maui.TextAlignment GetDefaultHorizontalContentAlignment() {
            return Microsoft.Maui.TextAlignment.Center;
        }
        protected override VisualElement CreateEditorCore(bool isAutoRow) {
            return new CheckEdit();
        }
        protected override void SetupEditor(VisualElement editableView, bool isAutoRow) {
            CheckEdit checkEdit = (CheckEdit)editableView;
            checkEdit.CheckBoxIndent = 0;
            checkEdit.Padding = new Microsoft.Maui.Thickness(0);
            // Auto-row editors always get true here, whatever the column property says. Regular
            // cells follow the column property, so with the default false they accept only checked
            // and unchecked input.
            checkEdit.AllowIndeterminateInput = isAutoRow || AllowIndeterminateInput;
            checkEdit.CheckBoxPosition = CheckBoxPosition.Right;
            // Follows the column's horizontal content alignment, which is Center by default
            // through GetDefaultHorizontalContentAlignment.
            checkEdit.CheckBoxAlignment = HorizontalContentAlignment;
            checkEdit.CheckedCheckBoxColor = ActualAppearance.CheckedCheckBoxColor;
            checkEdit.CheckBoxColor = ActualAppearance.CheckBoxColor;
        }
        /// <summary>
        /// Each subscription wraps the callback in a WeakEventHandler whose second lambda detaches
        /// it from CheckedChanged. Regular cells report through OnValueChanged with sender and
        /// args; auto-row editors pass only the editor to OnEditorValueChanged.
        /// </summary>
        protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) {
            CheckEdit checkEdit = (CheckEdit)editableView;
            if(!isAutoRow)
                checkEdit.CheckedChanged += new WeakEventHandler<CheckBoxColumn, System.EventArgs, System.EventHandler>(this,
                    static (x, s, e) => x.OnValueChanged(s, e),
                    static (wh, x) => ((CheckEdit)x).CheckedChanged -= wh.Handler,
                    static wh => wh.OnEvent).Handler;
            else
                checkEdit.CheckedChanged += new WeakEventHandler<CheckBoxColumn, System.EventArgs, System.EventHandler>(this,
                    static (x, s, e) => x.OnEditorValueChanged((VisualElement)s),
                    static (wh, x) => ((CheckEdit)x).CheckedChanged -= wh.Handler,
                    static wh => wh.OnEvent).Handler;
        }
        internal override object GetEditValue(VisualElement editableView) {
            // IsChecked is a nullable bool, so an editor in the indeterminate state yields null
            // rather than false.
            return ((CheckEdit)editableView).IsChecked;
        }
        internal override void OnOpenEditableView(VisualElement editableView) {
            editableView.Focus();
        }
        /// <summary>
        /// Any value that is not a bool, such as the string "true" or null, becomes null through
        /// the as-cast and clears IsChecked to the indeterminate state.
        /// </summary>
        internal override void UpdateEditableViewContent(VisualElement editableView, object value) {
            ((CheckEdit)editableView).IsChecked = value as bool?;
        }
        internal override void Accept(IGridColumnVisitor visitor) {
            visitor.Visit(this);
        }
    }
}
