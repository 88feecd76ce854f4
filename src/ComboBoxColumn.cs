/*
 * Shows a grid column's values through a combo box editor built on the picker column base. The
 * column creates the editor and copies its value and display members and its filter settings onto
 * it. It then loads ActualValues as the item list, selects the cell value, and reads SelectedValue
 * back as the edit result. Opening an editor focuses it, opens its drop-down and, when filtering
 * is on, focuses it again. An obsolete filter-mode property is still accepted and passes its value
 * into EditorFilterCondition.
 */
namespace DevExpress.Maui.DataGrid {
    using System;
    using DevExpress.Data.Utils;
    using DevExpress.Maui.Core;
    using DevExpress.Maui.Core.Internal;
    using DevExpress.Maui.DataGrid.Internal;
    using DevExpress.Maui.Editors;
    using Microsoft.Maui.Controls;

    public class ComboBoxColumn : PickerColumn {
        public static readonly BindableProperty IsEditorFilterEnabledProperty = BindingUtils.Instance.CreateBindableProperty<ComboBoxColumn, bool>(t => t.IsEditorFilterEnabled, false, BindingMode.OneWay);
        public bool IsEditorFilterEnabled {
            get { return (bool)GetValue(IsEditorFilterEnabledProperty); }
            set { SetValue(IsEditorFilterEnabledProperty, value); }
        }
        /// <summary>
        /// Defaults to Contains, with CurrentCultureIgnoreCase comparison from the next property.
        /// SetupEditor copies both to the editor, along with IsEditorFilterEnabled, which defaults
        /// to false.
        /// </summary>
        public static readonly BindableProperty EditorFilterConditionProperty = BindingUtils.Instance.CreateBindableProperty<ComboBoxColumn, DataFilterCondition>(t => t.EditorFilterCondition, DataFilterCondition.Contains, BindingMode.OneWay);
        public DataFilterCondition EditorFilterCondition {
            get { return (DataFilterCondition)GetValue(EditorFilterConditionProperty); }
            set { SetValue(EditorFilterConditionProperty, value); }
        }
        public static readonly BindableProperty EditorFilterComparisonTypeProperty = BindingUtils.Instance.CreateBindableProperty<ComboBoxColumn, StringComparison>(t => t.EditorFilterComparisonType, StringComparison.CurrentCultureIgnoreCase, BindingMode.OneWay);
        public StringComparison EditorFilterComparisonType {
            get { return (StringComparison)GetValue(EditorFilterComparisonTypeProperty); }
            set { SetValue(EditorFilterComparisonTypeProperty, value); }
        }
        public static readonly BindableProperty IsDropDownIconVisibleProperty = BindingUtils.Instance.CreateBindableProperty<ComboBoxColumn, bool>(t => t.IsDropDownIconVisible, false, BindingMode.OneWay);
        public bool IsDropDownIconVisible {
            get { return (bool)GetValue(IsDropDownIconVisibleProperty); }
            set { SetValue(IsDropDownIconVisibleProperty, value); }
        }

        /// <summary>
        /// Setting the obsolete mode converts it with ToFilterCondition and overwrites
        /// EditorFilterCondition. The sync runs one way only, so changing EditorFilterCondition
        /// later leaves EditorFilterMode as it was.
        /// </summary>
        [Obsolete("Use EditorFilterConditionProperty instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static readonly BindableProperty EditorFilterModeProperty = BindingUtils.Instance.CreateBindableProperty<ComboBoxColumn, FilterMode>((t) => t.EditorFilterMode, DevExpress.Maui.Editors.FilterMode.Default, BindingMode.OneWay,
            propertyChanged: (x, o, n) => ((ComboBoxColumn)x).EditorFilterCondition = ((FilterMode)n).ToFilterCondition());
        [Obsolete("Use EditorFilterCondition instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public FilterMode EditorFilterMode {
            get { return (FilterMode)GetValue(EditorFilterModeProperty); }
            set { SetValue(EditorFilterModeProperty, value); }
        }
        /// <summary>
        /// The column's auto filter compares with Equals. This is separate from the editor's own
        /// item filtering, which uses EditorFilterCondition.
        /// </summary>
        protected override DataFilterCondition DefaultAutoFilterCondition { get { return DataFilterCondition.Equals; } }

        protected override VisualElement CreateEditorCore(bool isAutoRow) {
            return new ComboBoxEdit();
        }
        protected override void SetupEditor(VisualElement editableView, bool isAutoRow) {
            // Base setup runs first and the combo-box settings are applied after it, so where both
            // set the same editor property, the values below win.
            base.SetupEditor(editableView, isAutoRow);
            (editableView as ComboBoxEdit).ValueMember = ValueMember;
            (editableView as ComboBoxEdit).DisplayMember = DisplayMember;
            (editableView as ComboBoxEdit).IsFilterEnabled = IsEditorFilterEnabled;
            (editableView as ComboBoxEdit).FilterCondition = EditorFilterCondition;
            (editableView as ComboBoxEdit).FilterComparisonType = EditorFilterComparisonType;
            (editableView as ComboBoxEdit).IsDropDownIconVisible = IsDropDownIconVisible;
        }
        /// <summary>
        /// Both branches wrap the callback in a WeakEventHandler whose second lambda detaches it
        /// from SelectionChanged. Regular cells report through OnValueChanged; auto-row editors
        /// pass only the editor to OnEditorValueChanged.
        /// </summary>
        protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) {
            ComboBoxEdit comboBoxEdit = editableView as ComboBoxEdit;
            if(!isAutoRow) 
                comboBoxEdit.SelectionChanged += new WeakEventHandler<ComboBoxColumn, System.EventArgs, System.EventHandler>(this,
                    static (x, s, e) => x.OnValueChanged(s, e),
                    static (wh, x) => ((ComboBoxEdit)x).SelectionChanged -= wh.Handler,
                    static wh => wh.OnEvent).Handler;
            else
                comboBoxEdit.SelectionChanged += new WeakEventHandler<ComboBoxColumn, System.EventArgs, System.EventHandler>(this,
                    static (x, s, e) => x.OnEditorValueChanged((VisualElement)s),
                    static (wh, x) => ((ComboBoxEdit)x).SelectionChanged -= wh.Handler,
                    static wh => wh.OnEvent).Handler;
        }
        /// <summary>
        /// ItemsSource is reset to ActualValues before SelectedValue is assigned, so the selection
        /// is applied against the current list of values.
        /// </summary>
        internal override void UpdateEditableViewContent(VisualElement editableView, object value) {
            (editableView as ComboBoxEdit).ItemsSource = ActualValues;
            (editableView as ComboBoxEdit).SelectedValue = value;
        }
        /// <summary>
        /// The method is async void, so the caller gets control back at the first await and the
        /// remaining steps run later. The drop-down opens only after the first focus call
        /// completes. With filtering enabled, a second focus call, with its flag set to true,
        /// follows the opening.
        /// </summary>
        internal async override void OnOpenEditableView(VisualElement editableView) {
            ComboBoxEdit cb = (ComboBoxEdit)editableView;
            await InputHelper.FocusFirstFocusable(cb, false);
            cb.IsDropDownOpen = true;

            if(IsEditorFilterEnabled) {
                await InputHelper.FocusFirstFocusable(cb, true);
            }
        }
        /// <summary>
        /// Pairs with UpdateEditableViewContent, which writes the cell value into this same
        /// SelectedValue property.
        /// </summary>
        internal override object GetEditValue(VisualElement editableView) {
            return ((ComboBoxEdit)editableView).SelectedValue;
        }
        /// <summary>
        /// Double dispatch: because this is typed as ComboBoxColumn, the visitor's ComboBoxColumn
        /// overload of Visit is the one called.
        /// </summary>
        internal override void Accept(IGridColumnVisitor visitor) {
            visitor.Visit(this);
        }
    }
}
