/*
 * Adapts the edit row view model to ICellDataProvider, reading values and errors by field name.
 */
namespace DevExpress.Maui.DataGrid.Internal {
    class EditFormCellDataProvider : ICellDataProvider {
        private EditRowViewModel viewModel;

        public EditFormCellDataProvider(EditRowViewModel viewModel) {
            this.viewModel = viewModel;
        }

        /// <summary>
        /// visibleIndex is not used; lookups go by field name alone.
        /// </summary>
        object ICellDataProvider.GetValue(string fieldName, int visibleIndex) {
            return viewModel.Values[fieldName];
        }

        string ICellDataProvider.SetValue(string fieldName, int visibleIndex, object value) {
            return viewModel.SetValue(fieldName, value);
        }

        string ICellDataProvider.GetError(string fieldName, int visibleIndex) {
            return viewModel.GetError(fieldName);
        }
    }
}
