/*
 * Holds the working values of one grid row while it is edited. SetValue first asks ValidateCell
 * subscribers about the new value while the old one is still stored, then writes the value into
 * InternalValues, whose ValueChanged handler records the key in ChangedValues and blanks any
 * existing entry in Errors. Validation results go to CellErrors, which stays separate from the
 * public Errors dictionary. GetError consults CellErrors first and Errors second.
 */
using DevExpress.Maui.Core.Internal;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DevExpress.Maui.DataGrid {
	public class EditRowViewModel : INotifyPropertyChanged {
		public event PropertyChangedEventHandler PropertyChanged;
		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ObservableDictionary<string, bool> ColumnReadOnly { get; } = new ObservableDictionary<string, bool>();
		public IDictionary<string, string> Errors { get; } = new Dictionary<string,string>();
		public IDictionary<string, object> Values { get { return InternalValues; } }
		internal ObservableDictionary<string, object> InternalValues { get; } = new ObservableDictionary<string, object>();

		public CellIndex CellIndex { get; internal set; }
		public DataGridView DataGridView { get; internal set; }
		public object Item { get; internal set; }
		public int RowHandle { get; internal set; }
		internal List<string> ChangedValues { get; set; }
		Dictionary<string, string> CellErrors { get; set; }

		public EditRowViewModel(DataGridView dataGridView) {
			CellErrors = new Dictionary<string, string>();
			InternalValues.ValueChanged += OnValueChanged;
			DataGridView = dataGridView;
			ChangedValues = new List<string>();
		}
		/// <summary>
		/// Adds each key to ChangedValues only once, so repeated edits of a field leave a single
		/// entry.
		/// </summary>
		void OnValueChanged(object sender, ObservableDictionary<string, object>.ObservableDictionaryEventHandlerArgs e) {
			if(!ChangedValues.Contains(e.Key))
				ChangedValues.Add(e.Key);
			if(Errors.ContainsKey(e.Key))
				Errors[e.Key] = string.Empty;
		}
		public event EventHandler<ValidateCellEventArgs> ValidateCell;
		internal string RaiseValidateCell(object value, string fieldName) {
			// Returning null with no subscribers makes SetValue treat the value as valid and clear
			// any stored cell error.
			if(ValidateCell == null) return null;
			object oldCellValue = null;
			// Reads the value that is still stored, because SetValue calls this before it writes
			// the new value.
			Values.TryGetValue(fieldName, out oldCellValue);
			ValidateCellEventArgs eventArgs = new ValidateCellEventArgs();
			eventArgs.Set(value, oldCellValue, Item, fieldName, RowHandle);
			ValidateCell(this, eventArgs);
			return eventArgs.ErrorContent;
		}
		public string GetDisplayText(object value, string fieldName) {
			return DataGridView.GetCellDisplayText(value, CellIndex.RowHandle, fieldName);
		}
		public void Raise() {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
		}
		public string SetValue(string fieldName, object value) {
			string errorText = RaiseValidateCell(value, fieldName);
			// The value is stored even when validation returned an error.
			Values[fieldName] = value;
			if(string.IsNullOrEmpty(errorText)) {
				if(CellErrors.ContainsKey(fieldName))
					CellErrors.Remove(fieldName);
			} else {
				CellErrors[fieldName] = errorText;
			}
			return errorText;
		}
		public string GetError(string fieldName) {
			string errorText;
			// A validation error from SetValue takes precedence over an entry in Errors for the
			// same field.
			if(CellErrors.TryGetValue(fieldName, out errorText)) return errorText;
			if(Errors.TryGetValue(fieldName, out errorText)) return errorText;
			return null;
		}
		internal bool HasErrors() {
			return Errors.Any(i => !string.IsNullOrEmpty(i.Value));
		}
		internal bool HasCellErrors() {
			return CellErrors.Count != 0;
		}
	}
}
