/*
 * Shows a page for editing one grid row. The content is either a DataFormView built with one item
 * per grid column, or a view created from a caller-supplied template. Edits are checked at two
 * levels: ValidateCell for each field and ValidateForm for the whole record, and cell errors stop
 * form validation from running. Pressing Save takes the data-form path or the template path
 * depending on the content type, and the page is popped only when that path reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataForm;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.DataGrid {
    public partial class EditFormPage : ContentPage {
        DataGridView dataGridView;
        object item;
        DataTemplate template;
            
        /// <summary>
        /// Assigned in CreateContent. RaiseValidateCell and both save paths read it, so it must be
        /// set before any validation or save runs.
        /// </summary>
        EditRowViewModel ViewModel { get; set; }

        public EditFormPage(DataGridView dataGridView, object item, DataTemplate template = null) {
            InitializeComponent();

            string GetLocalizedString() => GridLocalizer.GetString(GridStringId.EditorFormPage_Save);
            // On Android the save action is an icon whose glyph is the localized text, coloured
            // black under the light theme and white otherwise; on iOS plain toolbar text is used.
            if(ON.Android) {
                ToolbarSaveItem.IconImageSource = new FontImageSource {
                    Glyph = GetLocalizedString(),
                    Color = Application.Current.RequestedTheme == AppTheme.Light ? Colors.Black : Colors.White
                };
            }
            else if(ON.iOS) {
                ToolbarSaveItem.Text = GetLocalizedString();
            }

            this.dataGridView = dataGridView;
            this.item = item;
            this.template = template;

            // The grid's background colour is copied once, here, rather than bound.
            this.BackgroundColor = dataGridView.ActualAppearance.BackgroundColor;
            // Must come after the field assignments, because CreateContent reads dataGridView,
            // item and template.
            Content = CreateContent();
        }

        public event EventHandler<EditFormValidationEventArgs> ValidateForm;
        /// <summary>
        /// Returns the arguments so callers can read the Errors that handlers added.
        /// </summary>
        EditFormValidationEventArgs RaiseValidateForm(IReadOnlyDictionary<string, object> values, object source) {
            EditFormValidationEventArgs e = new EditFormValidationEventArgs(values, source);
            ValidateForm?.Invoke(this, e);
            return e;
        }

        public event EventHandler<ValidateCellEventArgs> ValidateCell;
        internal ValidateCellEventArgs RaiseValidateCell(string propertyName, object value) {
            var e = new ValidateCellEventArgs();
            // Passes the new value together with the value the view model currently holds for that
            // property, plus the item, the property name and the row handle.
            e.Set(value, ViewModel.Values[propertyName], ViewModel.Item, propertyName, ViewModel.CellIndex.RowHandle);
            ValidateCell?.Invoke(this, e);
            return e;
        }

        View CreateContent() {
            int rowHandle = dataGridView.FindRowHandle(item);
            // An empty field name gives a row-level cell index rather than one for a specific
            // column.
            ViewModel = dataGridView.GetEditRowViewModel(new CellIndex(rowHandle, string.Empty), false);
            if(template == null) {
                return CreateDefaultContent(rowHandle);
            }
            return CreateContentFromTemplate();
        }
        View CreateContentFromTemplate() {
            var view = (View)template.CreateContent();
            // A template that yields an EditFormView is wired to the grid, the item and the view
            // model, and its cell validation is re-raised with this page as sender. Any other view
            // only gets the view model as its BindingContext.
            if(view is EditFormView editFormView) {
                editFormView.DataGridView = dataGridView;
                editFormView.Item = item;
                editFormView.ViewModel = ViewModel;
                ViewModel.ValidateCell += (s, e) => {
                    ValidateCell?.Invoke(this, e);
                };
            } else {
                view.BindingContext = ViewModel;
            }
            return view;
        }
        View CreateDefaultContent(int rowHandle) {
            DataFormComboBoxDataProvider comboBoxDataProvider = new DataFormComboBoxDataProvider();
            // Auto-generation is off, so the form shows only the items the factory builds below.
            DataFormView dataForm = new DataFormView {
                DataObject = item,
                IsAutoGenerationEnabled = false,
                PickerSourceProvider = comboBoxDataProvider
            };
            dataForm.ValidateProperty += OnDataFormViewValidateProperty;
            dataForm.ValidationMode = CommitMode.PropertyChanged;
            dataForm.ValidateForm += OnDataFormViewValidateForm;
            var factory = new DataFormItemFactory(comboBoxDataProvider, rowHandle, dataGridView);
            // Columns for which the factory returns null get no form item.
            foreach(GridColumn column in dataGridView.Columns) {
                DataFormItem item = factory.CreateDataFormItem(column);
                if(item != null) {
                    dataForm.Items.Add(item);
                }
            }
            return dataForm;
        }
        /// <summary>
        /// Read-only columns are removed first. If any cell reports an error, ValidateForm is never
        /// raised. Otherwise the form-level errors are copied into the data form's error map.
        /// </summary>
        void OnDataFormViewValidateForm(object sender, DataFormValidationEventArgs e) {
            var writableValues = FilterWritableValues(e.NewValues);
            if(!ValidateAllWritableProperties(writableValues, e))
                return;
            EditFormValidationEventArgs args = RaiseValidateForm(writableValues, ViewModel.Item);
            // Overwrites HasErrors, which is false at this point because
            // ValidateAllWritableProperties returned true.
            e.HasErrors = args.Errors.Any();
            foreach(var error in args.Errors) {
                e.Errors[error.Key] = error.Value;
            }
        }
        bool ValidateAllWritableProperties(IReadOnlyDictionary<string, object> writableValues, DataFormValidationEventArgs e) {
            foreach(var item in writableValues) {
                string propertyName = item.Key;
                object value = item.Value;
                string error = RaiseValidateCell(propertyName, value).ErrorContent;
                if(!string.IsNullOrEmpty(error)) {
                    e.HasErrors = true;
                    e.Errors[propertyName] = error;
                }
            }
            // Returns false when any cell reported an error, and also when HasErrors was already
            // true on entry.
            return !e.HasErrors;
        }
        /// <summary>
        /// Example: values {Name, Id} where the Id column is read-only produce {Name}. Each key is
        /// looked up as a column name in the grid.
        /// </summary>
        IReadOnlyDictionary<string, object> FilterWritableValues(IReadOnlyDictionary<string, object> currentValues) {
            Dictionary<string, object> writableValues = new Dictionary<string, object>();
            foreach(var pair in currentValues) {
                if(!dataGridView.Columns[pair.Key].ActualIsReadOnly) {
                    writableValues[pair.Key] = pair.Value;
                }
            }
            return writableValues;
        }
        /// <summary>
        /// A null or empty error text counts as valid.
        /// </summary>
        void OnDataFormViewValidateProperty(object sender, DataFormPropertyValidationEventArgs e) {
            string error = RaiseValidateCell(e.PropertyName, e.NewValue).ErrorContent;
            e.ErrorText = error;
            e.HasError = !string.IsNullOrEmpty(error);
        }

        void OnSaveClicked(object sender, EventArgs e) {
            bool saveSucceeded;
            if(Content is DataFormView dataForm) {
                saveSucceeded = SaveFromDataForm(dataForm);
            }
            else {
                saveSucceeded = SaveFromTemplate();
            }
            if(saveSucceeded) {
                // The pop is started but not awaited.
                Navigation.PopAsync();
            }
        }

        bool SaveFromDataForm(DataFormView dataForm) {
            // The per-property handler is detached while the whole form is validated. It is
            // reattached only on failure, so field-level checks continue while the user corrects
            // the input.
            dataForm.ValidateProperty -= OnDataFormViewValidateProperty;
            bool noErrors = dataForm.Validate();
            if(!noErrors) {
                dataForm.ValidateProperty += OnDataFormViewValidateProperty;
                return false;
            }
            // After validation succeeds, the form handler is detached before Commit, and then the
            // grid is refreshed to show the committed values.
            dataForm.ValidateForm -= OnDataFormViewValidateForm;
            dataForm.Commit();
            dataGridView.RefreshData();
            return true;
        }
        bool SaveFromTemplate() {
            EditFormView editFormView = Content as EditFormView;
            // Cell errors recorded during Commit stop the save before form-level validation is
            // raised.
            editFormView?.Commit();
            if(ViewModel.HasCellErrors()) {
                return false;
            }
            EditFormValidationEventArgs args = RaiseValidateForm(ViewModel.InternalValues, ViewModel.Item);
            // Cleared first so errors from an earlier attempt do not linger; the form's display is
            // refreshed only when new errors exist.
            ViewModel.Errors.Clear();
            foreach(var error in args.Errors) {
                ViewModel.Errors[error.Key] = error.Value;
            }
            if(args.Errors.Count > 0) {
                editFormView?.UpdateValidation();
                return false;
            }
            // Only a fully validated view model is applied back to the grid.
            dataGridView.ApplyEditorResults(ViewModel);
            return true;
        }
    }
    /// <summary>
    /// Maps property names to picker item sources. SetSource replaces any earlier source for the
    /// same name, and GetSource throws KeyNotFoundException for a name that was never set.
    /// </summary>
    public class DataFormComboBoxDataProvider : IPickerSourceProvider {
        readonly Dictionary<string, System.Collections.IEnumerable> itemsSources = new Dictionary<string, System.Collections.IEnumerable>();

        public void SetSource(string propertyName, System.Collections.IEnumerable itemsSource) {
            itemsSources[propertyName] = itemsSource;
        }
        public System.Collections.IEnumerable GetSource(string propertyName) {
            return itemsSources[propertyName];
        }
    }
}
