/*
 * Exposes a grid summary as a bindable object. Each of the four bindable properties copies all
 * four settings into a private DataSummary whenever any one of them changes. Property changes
 * raised by that DataSummary are raised again on this object under the same names, and
 * SummaryValue is read from it. GetDataSummary hands that same instance to internal callers.
 */
using System.ComponentModel;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.Core.Internal.IDataGrid;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid {
	public class GridColumnSummary : BindableObject, IGroupSummary, ITotalSummary {
		#region static
		public static readonly BindableProperty FieldNameProperty =
			BindingUtils.Instance.CreateBindableProperty<GridColumnSummary, string>(
				o => o.FieldName,
				(string)null,
				propertyChanged: OnPropertyChanged);
		public static readonly BindableProperty DisplayFormatProperty =
			BindingUtils.Instance.CreateBindableProperty<GridColumnSummary, string>(
				o => o.DisplayFormat,
				(string)null,
				propertyChanged: OnPropertyChanged);
		public static readonly BindableProperty IgnoreNullValuesProperty =
			BindingUtils.Instance.CreateBindableProperty<GridColumnSummary, bool>(
				o => o.IgnoreNullValues,
				false,
				propertyChanged: OnPropertyChanged);
		public static readonly BindableProperty TypeProperty =
			BindingUtils.Instance.CreateBindableProperty<GridColumnSummary, DataSummaryType>(
				o => o.Type,
				DataSummaryType.None,
				propertyChanged: OnPropertyChanged);

		/// <summary>
		/// Copies every setting, not only the changed one, so the DataSummary always matches the
		/// current property values.
		/// </summary>
		static void OnPropertyChanged(BindableObject obj, object oldValue, object newValue) {
			GridColumnSummary summary = (GridColumnSummary)obj;
			summary.ApplyToDataSummary();
		}
		#endregion
		public string FieldName { get => (string)GetValue(FieldNameProperty); set => SetValue(FieldNameProperty, value); }
		public string DisplayFormat { get => (string)GetValue(DisplayFormatProperty); set => SetValue(DisplayFormatProperty, value); }
		public DataSummaryType Type { get => (DataSummaryType)GetValue(TypeProperty); set => SetValue(TypeProperty, value); }
		public bool IgnoreNullValues { get => (bool)GetValue(IgnoreNullValuesProperty); set => SetValue(IgnoreNullValuesProperty, value); }
		public object SummaryValue { get => dataSummary.SummaryValue; }
		internal DataGridView Parent { get; set; }
		readonly DataSummary dataSummary;
		/// <summary>
		/// dataSummary must exist before FieldName is set, because a changed FieldName triggers
		/// OnPropertyChanged, which writes into dataSummary.
		/// </summary>
		public GridColumnSummary(string column) {
			this.dataSummary = new DataSummary();
			dataSummary.PropertyChanged += DataSummaryPropertyChanged;
			this.FieldName = column;
			// Needed when column is null: that equals the default, so setting FieldName raises no
			// change and nothing would reach the DataSummary. With string.Empty the callback
			// already runs and this repeats the copy.
			this.ApplyToDataSummary();
		}
		public GridColumnSummary()
			: this(string.Empty) {
		}

		/// <summary>
		/// Re-raises DataSummary changes so bindings on this object, such as SummaryValue, are
		/// updated.
		/// </summary>
		void DataSummaryPropertyChanged(object sender, PropertyChangedEventArgs e) {
			OnPropertyChanged(e.PropertyName);
		}

		void ApplyToDataSummary() {
			dataSummary.FieldName = FieldName;
			dataSummary.DisplayFormat = DisplayFormat;
			dataSummary.Type = Type;
			dataSummary.IgnoreNullValues = IgnoreNullValues;
		}

		/// <summary>
		/// Returns the same instance the properties write to, not a copy.
		/// </summary>
		internal DataSummary GetDataSummary() {
			return dataSummary;
		}

		/// <summary>
		/// Both summary interfaces report the bindable Type value.
		/// </summary>
		DataSummaryType IGroupSummary.Type => Type;
		DataSummaryType ITotalSummary.Type => Type;
	}
}
