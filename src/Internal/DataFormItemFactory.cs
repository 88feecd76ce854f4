/*
 * Builds a DataForm item for a grid column when a row is edited in a form, using a visitor.
 * CreateDataFormItem clears result, the column's Accept calls the matching Visit, and that Visit
 * stores a new item in result. Settings shared by every item are then copied from the column.
 * Combo box and picker columns also register their values with the data form combo box provider,
 * and template columns bind a custom editor to a new CellData for the row. Because result is a
 * field, each call overwrites the previous call's item.
 */
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataForm;
using DevExpress.Maui.Editors;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid.Internal {
    internal class DataFormItemFactory : IGridColumnVisitor {
        DataFormItem? result;
        /// <summary>
        /// Row whose item and cell values the image and template items read.
        /// </summary>
        int rowHandle;
        DataFormComboBoxDataProvider? dataFormComboBoxDataProvider;
        DataGridView? dataGridView;

        public DataFormItemFactory(DataFormComboBoxDataProvider dataFormComboBoxDataProvider, int rowHandle, DataGridView dataGridView) {
            this.rowHandle = rowHandle;
            this.dataFormComboBoxDataProvider = dataFormComboBoxDataProvider;
            this.dataGridView = dataGridView;
        }

        /// <summary>
        /// Null stays the answer if Accept sets no item.
        /// </summary>
        public DataFormItem? CreateDataFormItem(GridColumn column) {
            result = null;
            column.Accept(this);
            if(result != null) {
                // A non-empty EditFormCaption wins over ActualCaption. Caption and FieldName are
                // set here for every item type, and so is read-only, as the column judges it.
                result.LabelText = string.IsNullOrEmpty(column.EditFormCaption) ? column.ActualCaption : column.EditFormCaption;
                result.FieldName = column.FieldName;
                result.IsReadOnly = column.ActualIsReadOnly;
            }
            return result;
        }

        void IGridColumnVisitor.Visit(AutoCompleteColumn column) {
            // The IsReadOnly set here and in the other Visits is replaced by CreateDataFormItem
            // with ActualIsReadOnly.
            DataFormAutoCompleteItem item = new DataFormAutoCompleteItem() {
                DisplayMember = column.DisplayMember,
                NoResultsFoundText = column.NoResultsFoundText,
                LoadingProgressMode = column.LoadingProgressMode,
                ItemsSourceProvider = column.ItemsSourceProvider,
                SubmitIconVisibility = column.SubmitIconVisibility,
                IsReadOnly = column.IsReadOnly
            };
            AutoCompleteEdit editor = (AutoCompleteEdit)item.InnerEditor;
            // Text changes in the form's editor are forwarded to the column with the change
            // reason.
            editor.TextChanged += (s, e) => column.RaiseTextChanged(editor, e.Reason);
            result = item;
        }

        void IGridColumnVisitor.Visit(CheckBoxColumn column) {
            result = new DataFormCheckBoxItem() { AllowIndeterminateInput = column.AllowIndeterminateInput };
        }

        void IGridColumnVisitor.Visit(ComboBoxColumn column) {
            result = new DataFormComboBoxItem() { DisplayMember = column.DisplayMember, ValueMember = column.ValueMember, IsReadOnly = column.IsReadOnly };
            // The column's values are registered under its field name so the form's combo box can
            // list them.
            dataFormComboBoxDataProvider!.SetSource(column.FieldName, column.ActualValues);
        }

        void IGridColumnVisitor.Visit(DateColumn column) {
            DataFormDateItem item = new DataFormDateItem() {
                IsReadOnly = column.IsReadOnly,
                UseNativePicker = column.UseNativePicker,
                PickerActiveViewType = column.PickerActiveViewType,
                PickerDisplayDate = column.PickerDisplayDate,
                PickerFirstDayOfWeek = column.PickerFirstDayOfWeek,
                PickerShowTrailingDays = column.PickerShowTrailingDays
            };
            // Picker appearance and date-disabling callbacks are routed to the column's handlers.
            item.PickerCustomDayCellAppearance += column.OnPickerCustomDayCellAppearance;
            item.PickerCustomDayOfWeekCellAppearance += column.OnPickerCustomDayOfWeekCellAppearance;
            item.PickerCustomMonthCellAppearance += column.OnPickerCustomMonthCellAppearance;
            item.PickerCustomYearCellAppearance += column.OnPickerCustomYearCellAppearance;
            item.PickerDisableDate += column.OnPickerDisableDate;
            result = item;
        }

        void IGridColumnVisitor.Visit(ImageColumn column) {
            // Displays the row's current cell value; a value that is not an ImageSource leaves
            // Source null.
            result = new DataFormCustomItem() { EditorView = new Image() { Source = dataGridView!.GetCellValue(rowHandle, column.FieldName) as ImageSource } };
        }

        void IGridColumnVisitor.Visit(NumberColumn column) {
            result = new DataFormNumericItem() { IsReadOnly = column.IsReadOnly };
        }

        void IGridColumnVisitor.Visit(PickerColumn column) {
            result = new DataFormComboBoxItem() { DisplayMember = column.DisplayMember, ValueMember = column.ValueMember, IsReadOnly = column.IsReadOnly };
            dataFormComboBoxDataProvider!.SetSource(column.FieldName, column.ActualValues);
        }

        void IGridColumnVisitor.Visit(TemplateColumn column) {
            // The template sees a CellData for this row, the same object that the editor's value
            // binding targets.
            var cellData = GetCellData(column.FieldName);
            var template = column.EditTemplate.SelectTemplate(cellData, dataGridView);
            if(template != null) {
                var view = template.CreateContent() as View;
                view!.BindingContext = cellData;
                var item = new DataFormCustomItem() { EditorView = view };
                // A two-way binding to Value keeps the form's EditorValue and the cell data in
                // step in both directions.
                item.SetBinding(DataFormCustomItem.EditorValueProperty, new Binding("Value", BindingMode.TwoWay, source: cellData));
                result = item;
                return;
            }
            // With no template selected, the value is edited as multiline text.
            result = new DataFormMultilineItem() { IsReadOnly = column.IsReadOnly };
        }

        void IGridColumnVisitor.Visit(TextColumn column) {
            // Single-line text gets a masked editor with the column's mask; otherwise a multiline
            // editor is used.
            if(column.IsSingleLine) {
                result = new DataFormMaskedItem() { Mask = column.Mask, IsReadOnly = column.IsReadOnly };
                return;
            }
            result = new DataFormMultilineItem() { IsReadOnly = column.IsReadOnly };
        }

        void IGridColumnVisitor.Visit(TimeColumn column) {
            result = new DataFormTimeItem() { IsReadOnly = column.IsReadOnly };
        }

        /// <summary>
        /// Each call yields a new object, so no CellData is shared between template items.
        /// </summary>
        CellData GetCellData(string fieldName) {
            return new CellData() {
                Index = new CellIndex(rowHandle, fieldName),
                Item = dataGridView!.GetRowItem(rowHandle),
                IsValueChanged = false
            };
        }
    }
}
