// Stand-in for the vendor's data form library (…Maui.DataForm): a form of editors over an object's properties that validates and commits for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DevExpress.Maui.Editors;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataForm {
	public enum CommitMode { PropertyChanged, LostFocus }
	public interface IPickerSourceProvider {
		IEnumerable GetSource(string propertyName);
	}

	public class DataFormPropertyValidationEventArgs : EventArgs {
		public DataFormPropertyValidationEventArgs(string propertyName, object newValue) {
			PropertyName = propertyName;
			NewValue = newValue;
		}
		public string PropertyName { get; }
		public object NewValue { get; }
		public bool HasError { get; set; }
		public string ErrorText { get; set; }
	}
	public class DataFormValidationEventArgs : EventArgs {
		public DataFormValidationEventArgs(IReadOnlyDictionary<string, object> newValues, Dictionary<string, string> errors) {
			NewValues = newValues;
			Errors = errors;
			HasErrors = errors.Count > 0;
		}
		public IReadOnlyDictionary<string, object> NewValues { get; }
		public Dictionary<string, string> Errors { get; }
		public bool HasErrors { get; set; }
	}

	// Each item shows a label and its editor; the editors take the DataObject's property values (by FieldName)
	// and keep the edited values until Commit writes them back through reflection.
	public class DataFormView : ContentView {
		readonly VerticalStackLayout layout = new VerticalStackLayout();
		object dataObject;
		bool isLoading;

		public DataFormView() {
			Content = layout;
			Items.CollectionChanged += OnItemsChanged;
		}
		public ObservableCollection<DataFormItem> Items { get; } = new ObservableCollection<DataFormItem>();
		public object DataObject {
			get => dataObject;
			set {
				dataObject = value;
				foreach(DataFormItem item in Items)
					LoadValue(item);
			}
		}
		/// <summary>
		/// Stored but never read here, so no items are generated from the data object's properties;
		/// the vendor's form creates editors for them when auto-generation is on.
		/// </summary>
		public bool IsAutoGenerationEnabled { get; set; }
		public IPickerSourceProvider PickerSourceProvider { get; set; }
		public CommitMode ValidationMode { get; set; } = CommitMode.LostFocus;
		public event EventHandler<DataFormPropertyValidationEventArgs> ValidateProperty;
		public event EventHandler<DataFormValidationEventArgs> ValidateForm;

		// Every property is validated, then the form; the errors found are shown on the items.
		public bool Validate() {
			var values = new Dictionary<string, object>();
			var errors = new Dictionary<string, string>();
			foreach(DataFormItem item in Items.Where(x => !string.IsNullOrEmpty(x.FieldName))) {
				values[item.FieldName] = GetValue(item);
				if(!ValidateItem(item))
					errors[item.FieldName] = item.ErrorText;
			}
			var e = new DataFormValidationEventArgs(values, errors);
			ValidateForm?.Invoke(this, e);
			foreach(DataFormItem item in Items.Where(x => !string.IsNullOrEmpty(x.FieldName)))
				item.SetError(e.Errors.TryGetValue(item.FieldName, out string error), error);
			return !e.HasErrors;
		}
		// Writes the edited values of the writable items into the data object, once the form is valid.
		public bool Commit() {
			if(!Validate())
				return false;
			foreach(DataFormItem item in Items) {
				PropertyInfo property = GetProperty(item);
				if(item.IsReadOnly || property == null || !property.CanWrite)
					continue;
				object value = GetValue(item);
				Type type = property.PropertyType;
				bool fits = value == null ? !type.IsValueType || Nullable.GetUnderlyingType(type) != null : type.IsInstanceOfType(value);
				if(fits && !Equals(property.GetValue(dataObject), value))
					property.SetValue(dataObject, value);
			}
			return true;
		}

		void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) {
			// Only added items are handled in this stub: removing items or clearing the collection
			// leaves their labels and editors in the layout, while the vendor's form updates its
			// editors to match the item collection.
			if(e.NewItems == null)
				return;
			foreach(DataFormItem item in e.NewItems) {
				item.Setup(this);
				layout.Add(new Label { Text = item.LabelText });
				layout.Add(item.InnerEditor);
				item.ValueHolder.PropertyChanged += (s, args) => {
					if(args.PropertyName == item.ValueProperty.PropertyName && !isLoading && ValidationMode == CommitMode.PropertyChanged)
						ValidateItem(item);
				};
				item.InnerEditor.Unfocused += (s, args) => {
					if(ValidationMode == CommitMode.LostFocus)
						ValidateItem(item);
				};
				LoadValue(item);
			}
		}
		bool ValidateItem(DataFormItem item) {
			var e = new DataFormPropertyValidationEventArgs(item.FieldName, GetValue(item));
			ValidateProperty?.Invoke(this, e);
			item.SetError(e.HasError, e.ErrorText);
			return !e.HasError;
		}
		PropertyInfo GetProperty(DataFormItem item) {
			return dataObject == null || string.IsNullOrEmpty(item.FieldName) ? null : dataObject.GetType().GetProperty(item.FieldName);
		}
		void LoadValue(DataFormItem item) {
			PropertyInfo property = GetProperty(item);
			if(property == null)
				return;
			isLoading = true;
			item.ValueHolder.SetValue(item.ValueProperty, ConvertValue(property.GetValue(dataObject), item.ValueProperty.ReturnType));
			isLoading = false;
		}
		// The editor's value in the type of the data object's property (a NumericEdit's decimal for an int property, ...).
		object GetValue(DataFormItem item) {
			object value = item.ValueHolder.GetValue(item.ValueProperty);
			PropertyInfo property = GetProperty(item);
			return property == null ? value : ConvertValue(value, property.PropertyType);
		}
		static object ConvertValue(object value, Type type) {
			if(value == null || type.IsInstanceOfType(value))
				return value;
			Type actualType = Nullable.GetUnderlyingType(type) ?? type;
			try {
				if(actualType == typeof(TimeSpan) && value is DateTime dateTime)
					return dateTime.TimeOfDay;
				if(actualType == typeof(DateTime) && value is TimeSpan time)
					return DateTimeConverter.TimeFromTimeSpan(time);
				if(actualType == typeof(string))
					return value.ToString();
				if(actualType.IsEnum)
					return value is string name ? Enum.Parse(actualType, name) : Enum.ToObject(actualType, value);
				if(value is IConvertible)
					return Convert.ChangeType(value, actualType, CultureInfo.CurrentCulture);
			} catch(Exception e) when(e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException) {
			}
			return value;
		}
	}

	// An item creates its editor once; the form reads and writes the value through ValueHolder/ValueProperty.
	public abstract class DataFormItem : BindableObject {
		View innerEditor;
		public string FieldName { get; set; }
		public string LabelText { get; set; }
		public bool IsReadOnly { get; set; }
		public string ErrorText { get; private set; }
		public View InnerEditor => innerEditor ??= CreateEditor();
		internal virtual BindableObject ValueHolder => InnerEditor;
		internal abstract BindableProperty ValueProperty { get; }
		protected abstract View CreateEditor();
		/// <summary>
		/// Item settings such as IsReadOnly, Mask or the picker options are copied to the editor
		/// once, when the item is added to a form, so later changes to them do not reach the editor
		/// in this stub, unlike the vendor's bindable item properties.
		/// </summary>
		internal virtual void Setup(DataFormView form) {
			if(InnerEditor is EditBase editor)
				editor.IsReadOnly = IsReadOnly;
		}
		internal void SetError(bool hasError, string errorText) {
			ErrorText = hasError ? errorText : null;
			if(InnerEditor is EditBase editor) {
				editor.HasError = hasError;
				editor.ErrorText = ErrorText;
			}
		}
	}
	public class DataFormMaskedItem : DataFormItem {
		public string Mask { get; set; }
		internal override BindableProperty ValueProperty => TextEditBase.TextProperty;
		protected override View CreateEditor() => new TextEdit();
		internal override void Setup(DataFormView form) {
			base.Setup(form);
			((TextEdit)InnerEditor).Mask = Mask;
		}
	}
	public class DataFormMultilineItem : DataFormItem {
		internal override BindableProperty ValueProperty => TextEditBase.TextProperty;
		protected override View CreateEditor() => new MultilineEdit();
	}
	public class DataFormNumericItem : DataFormItem {
		internal override BindableProperty ValueProperty => NumericEdit.ValueProperty;
		protected override View CreateEditor() => new NumericEdit();
	}
	public class DataFormTimeItem : DataFormItem {
		internal override BindableProperty ValueProperty => TimeEdit.TimeProperty;
		protected override View CreateEditor() => new TimeEdit();
	}
	public class DataFormCheckBoxItem : DataFormItem {
		public bool AllowIndeterminateInput { get; set; }
		internal override BindableProperty ValueProperty => CheckEdit.IsCheckedProperty;
		protected override View CreateEditor() => new CheckEdit();
		internal override void Setup(DataFormView form) {
			base.Setup(form);
			((CheckEdit)InnerEditor).AllowIndeterminateInput = AllowIndeterminateInput;
		}
	}
	// The items come from the form's picker source provider under the item's field name.
	public class DataFormComboBoxItem : DataFormItem {
		public string DisplayMember { get; set; }
		public string ValueMember { get; set; }
		internal override BindableProperty ValueProperty => ComboBoxEdit.SelectedValueProperty;
		protected override View CreateEditor() => new ComboBoxEdit();
		internal override void Setup(DataFormView form) {
			base.Setup(form);
			var editor = (ComboBoxEdit)InnerEditor;
			editor.DisplayMember = DisplayMember;
			editor.ValueMember = ValueMember;
			editor.ItemsSource = form.PickerSourceProvider?.GetSource(FieldName);
		}
	}
	public class DataFormAutoCompleteItem : DataFormItem {
		public string DisplayMember { get; set; }
		public string NoResultsFoundText { get; set; }
		public LoadingProgressMode LoadingProgressMode { get; set; }
		public ItemsSourceProviderBase ItemsSourceProvider { get; set; }
		public IconVisibility SubmitIconVisibility { get; set; }
		internal override BindableProperty ValueProperty => AutoCompleteEdit.TextProperty;
		protected override View CreateEditor() => new AutoCompleteEdit();
		internal override void Setup(DataFormView form) {
			base.Setup(form);
			var editor = (AutoCompleteEdit)InnerEditor;
			editor.DisplayMember = DisplayMember;
			editor.NoResultsFoundText = NoResultsFoundText;
			editor.LoadingProgressMode = LoadingProgressMode;
			editor.ItemsSourceProvider = ItemsSourceProvider;
			editor.SubmitIconVisibility = SubmitIconVisibility;
		}
	}
	// The calendar events of the item's editor reach the item's handlers with the editor as sender.
	public class DataFormDateItem : DataFormItem {
		public bool UseNativePicker { get; set; }
		public DXCalendarViewType PickerActiveViewType { get; set; }
		public DateTime PickerDisplayDate { get; set; } = DateTime.Today;
		public DayOfWeek PickerFirstDayOfWeek { get; set; }
		public bool PickerShowTrailingDays { get; set; }
		public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomDayCellAppearance;
		public event EventHandler<CustomDayOfWeekCellAppearanceEventArgs> PickerCustomDayOfWeekCellAppearance;
		public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomMonthCellAppearance;
		public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomYearCellAppearance;
		public event EventHandler<DisableDateEventArgs> PickerDisableDate;
		internal override BindableProperty ValueProperty => DateEdit.DateProperty;
		protected override View CreateEditor() {
			var editor = new DateEdit();
			editor.PickerCustomDayCellAppearance += (s, e) => PickerCustomDayCellAppearance?.Invoke(s, e);
			editor.PickerCustomDayOfWeekCellAppearance += (s, e) => PickerCustomDayOfWeekCellAppearance?.Invoke(s, e);
			editor.PickerCustomMonthCellAppearance += (s, e) => PickerCustomMonthCellAppearance?.Invoke(s, e);
			editor.PickerCustomYearCellAppearance += (s, e) => PickerCustomYearCellAppearance?.Invoke(s, e);
			editor.PickerDisableDate += (s, e) => PickerDisableDate?.Invoke(s, e);
			return editor;
		}
		internal override void Setup(DataFormView form) {
			base.Setup(form);
			var editor = (DateEdit)InnerEditor;
			editor.UseNativePicker = UseNativePicker;
			editor.PickerActiveViewType = PickerActiveViewType;
			editor.PickerDisplayDate = PickerDisplayDate;
			editor.PickerFirstDayOfWeek = PickerFirstDayOfWeek;
			editor.PickerShowTrailingDays = PickerShowTrailingDays;
		}
	}
	// The value lives on the item itself (EditorValue), so a binding can tie it to what EditorView edits.
	public class DataFormCustomItem : DataFormItem {
		public static readonly BindableProperty EditorValueProperty = BindableProperty.Create(nameof(EditorValue), typeof(object), typeof(DataFormCustomItem));
		public View EditorView { get; set; }
		public object EditorValue {
			get => GetValue(EditorValueProperty);
			set => SetValue(EditorValueProperty, value);
		}
		internal override BindableObject ValueHolder => this;
		internal override BindableProperty ValueProperty => EditorValueProperty;
		protected override View CreateEditor() => EditorView;
	}
}
