// Stand-in for the vendor's core library (…Maui.Core.Internal summaries and display text): summary value holders with change notification, and display texts formatted with .NET format strings.
using System;
using System.ComponentModel;
using System.Globalization;

namespace DevExpress.Maui.Core.Internal {
	public class DataSummary : INotifyPropertyChanged {
		object summaryValue;
		public string FieldName { get; set; }
		public string DisplayFormat { get; set; }
		public DataSummaryType Type { get; set; }
		public bool IgnoreNullValues { get; set; }
		// Set by the data engine; a change notifies bindings and the one listener in ValueChanged.
		public object SummaryValue {
			get => summaryValue;
			set {
				if(Equals(summaryValue, value))
					return;
				summaryValue = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SummaryValue)));
				ValueChanged?.Invoke();
			}
		}
		public Action ValueChanged { get; set; }
		public event PropertyChangedEventHandler PropertyChanged;
		public object GetSummaryValue() => SummaryValue;
	}

	public class DisplayTextHelper {
		public static DisplayTextHelper Instance { get; } = new DisplayTextHelper();

		// displayFormat is either a composite format ("{0:n2}", "Sum={0}") or a plain format specifier ("n2", "d").
		public string GetDisplayText(string displayFormat, object value) {
			if(value == null)
				return string.Empty;
			if(string.IsNullOrEmpty(displayFormat))
				return Convert.ToString(value, CultureInfo.CurrentCulture);
			if(displayFormat.Contains('{'))
				return string.Format(CultureInfo.CurrentCulture, displayFormat, value);
			return value is IFormattable formattable ? formattable.ToString(displayFormat, CultureInfo.CurrentCulture) : value.ToString();
		}
		// The owner's localized strings by id name (Caption_Summary<Type>, TotalSummaryDisplayFormat, GroupSummaryDisplayFormat,
		// GroupSummaryShortDisplayFormat, GroupSummaryCountDisplayFormat); the grid sets it.
		public Func<string, string> Localizer { get; set; }
		// Without a summary format, in the owner's formats: "Count: 3" and "Sum of Price: 1,250.00" (the value in the column's format).
		public string GetGroupSummaryString(string columnDisplayFormat, string summaryDisplayFormat, string fieldName, DataSummaryType type, object value, string caption) {
			return GetSummaryString(columnDisplayFormat, summaryDisplayFormat, type, value, caption ?? fieldName, true);
		}
		// Without a summary format, in the owner's format: "Sum: 1,250.00".
		public string GetTotalSummaryString(string columnDisplayFormat, string summaryDisplayFormat, string fieldName, DataSummaryType type, object value, string caption) {
			return GetSummaryString(columnDisplayFormat, summaryDisplayFormat, type, value, caption ?? fieldName, false);
		}
		// A composite summary format gets the value as {0} and the column caption as {1}.
		string GetSummaryString(string columnDisplayFormat, string summaryDisplayFormat, DataSummaryType type, object value, string caption, bool isGroup) {
			if(!string.IsNullOrEmpty(summaryDisplayFormat) && summaryDisplayFormat.Contains('{'))
				return string.Format(CultureInfo.CurrentCulture, summaryDisplayFormat, value, caption);
			string format = !string.IsNullOrEmpty(summaryDisplayFormat) ? summaryDisplayFormat : type == DataSummaryType.Count ? null : columnDisplayFormat;
			string text = GetDisplayText(format, value);
			string name = Localizer("Caption_Summary" + type);
			if(!isGroup)
				return string.Format(CultureInfo.CurrentCulture, Localizer("TotalSummaryDisplayFormat"), name, text);
			if(type == DataSummaryType.Count)
				return string.Format(CultureInfo.CurrentCulture, Localizer("GroupSummaryCountDisplayFormat"), text);
			return string.IsNullOrEmpty(caption) ? string.Format(CultureInfo.CurrentCulture, Localizer("GroupSummaryShortDisplayFormat"), name, text)
				: string.Format(CultureInfo.CurrentCulture, Localizer("GroupSummaryDisplayFormat"), name, caption, text);
		}
	}
}

namespace DevExpress.Maui.Core.Internal.IDataGrid {
	public interface ITotalSummary {
		string FieldName { get; }
		DataSummaryType Type { get; }
	}
	public interface IGroupSummary {
		string FieldName { get; }
		DataSummaryType Type { get; }
	}
}
