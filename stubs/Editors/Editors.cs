// Stand-in for the vendor's editors library (…Maui.Editors): editors that hold and report their values, their enums and event arguments.
using System;
using System.Collections;
using DevExpress.Maui.Core;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.Editors {
	/// <summary>
	/// Box, border, icon and text settings on these editors are plain properties in this stub, with
	/// no change notification. The library's editors back them with bindable properties, which
	/// styles and bindings can target.
	/// </summary>
	public enum IconVisibility { Auto, Always, Never }
	public enum UpDownIconAlignment { Default }
	public enum TimeFormatMode { SystemDefault, HourFormat12, HourFormat24 }
	public enum DXCalendarViewType { Day, Month, Year }
	public enum CheckBoxPosition { Right }
	public enum FilterMode { Default, StartsWith }
	public enum LoadingProgressMode { Auto }
	public enum AutoCompleteEditTextChangeReason { ProgrammaticChange }

	public static class FilterModeExtensions {
		public static DataFilterCondition ToFilterCondition(this FilterMode mode) {
			return mode == FilterMode.StartsWith ? DataFilterCondition.StartsWith : DataFilterCondition.Contains;
		}
	}
	public static class DateTimeConverter {
		public static DateTime TimeFromTimeSpan(TimeSpan time) {
			return DateTime.MinValue.AddTicks((time.Ticks % TimeSpan.TicksPerDay + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay);
		}
	}

	public abstract class EditBase : View {
		public double BoxMinHeight { get; set; }
		public Thickness BoxPadding { get; set; }
		public double BorderThickness { get; set; } = 1;
		public double FocusedBorderThickness { get; set; } = 2;
		public CornerRadius CornerRadius { get; set; }
		public bool IsStartIconVisible { get; set; } = true;
		public bool IsEndIconVisible { get; set; } = true;
		public bool IsErrorIconVisible { get; set; } = true;
		public TextAlignment TextHorizontalAlignment { get; set; }
		public TextAlignment TextVerticalAlignment { get; set; } = TextAlignment.Center;
		public LayoutAlignment IconVerticalAlignment { get; set; }
		public Color TextColor { get; set; }
		public double TextFontSize { get; set; }
		public string TextFontFamily { get; set; }
		public IconVisibility ClearIconVisibility { get; set; }
		public string PlaceholderText { get; set; }
		public bool IsReadOnly { get; set; }
		public bool HasError { get; set; }
		public string ErrorText { get; set; }
	}

	public abstract class TextEditBase : EditBase {
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextEditBase), null,
			propertyChanged: (b, o, n) => ((TextEditBase)b).TextChanged?.Invoke(b, EventArgs.Empty));
		public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(TextEditBase), Keyboard.Default);
		int cursorPosition;
		public string Text {
			get => (string)GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}
		public Keyboard Keyboard {
			get => (Keyboard)GetValue(KeyboardProperty);
			set => SetValue(KeyboardProperty, value);
		}
		public int CursorPosition {
			get => cursorPosition;
			set => cursorPosition = Math.Clamp(value, 0, Text?.Length ?? 0);
		}
		public event EventHandler TextChanged;
	}
	public class TextEdit : TextEditBase {
		public static readonly BindableProperty MaskProperty = BindableProperty.Create(nameof(Mask), typeof(string), typeof(TextEdit), string.Empty);
		public static readonly BindableProperty MaskPlaceholderCharProperty = BindableProperty.Create(nameof(MaskPlaceholderChar), typeof(char), typeof(TextEdit), '_');
		public string Mask {
			get => (string)GetValue(MaskProperty);
			set => SetValue(MaskProperty, value);
		}
		public char MaskPlaceholderChar {
			get => (char)GetValue(MaskPlaceholderCharProperty);
			set => SetValue(MaskPlaceholderCharProperty, value);
		}
	}
	public class MultilineEdit : TextEditBase { }

	public class NumericEdit : EditBase {
		public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(decimal?), typeof(NumericEdit), null,
			propertyChanged: (b, o, n) => ((NumericEdit)b).ValueChanged?.Invoke(b, EventArgs.Empty),
			coerceValue: (b, v) => ((NumericEdit)b).Coerce((decimal?)v));
		public decimal? Value {
			get => (decimal?)GetValue(ValueProperty);
			set => SetValue(ValueProperty, value);
		}
		public string DisplayFormat { get; set; }
		public decimal MinValue { get; set; } = decimal.MinValue;
		public decimal MaxValue { get; set; } = decimal.MaxValue;
		public decimal StepValue { get; set; } = decimal.One;
		public int MaxDecimalDigitCount { get; set; } = -1;
		public bool AllowLooping { get; set; }
		public bool AllowNullValue { get; set; } = true;
		public bool SelectValueOnFocus { get; set; }
		public ReturnType ReturnType { get; set; }
		public bool IsUpDownIconVisible { get; set; }
		public UpDownIconAlignment UpDownIconAlignment { get; set; }
		public event EventHandler ValueChanged;

		decimal? Coerce(decimal? value) {
			return value == null ? null : Round(Math.Clamp(value.Value, MinValue, MaxValue), MaxDecimalDigitCount);
		}
		// A non-negative digit count rounds the value to that many decimals.
		internal static decimal Round(decimal value, int maxDecimalDigitCount) {
			return maxDecimalDigitCount >= 0 ? Math.Round(value, Math.Min(maxDecimalDigitCount, 28)) : value;
		}
	}

	public class DateEdit : EditBase {
		public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime?), typeof(DateEdit), null,
			propertyChanged: (b, o, n) => ((DateEdit)b).DateChanged?.Invoke(b, EventArgs.Empty),
			coerceValue: (b, v) => v == null ? null : Clamp((DateTime)v, ((DateEdit)b).MinDate, ((DateEdit)b).MaxDate));
		bool isPickerShown;
		public DateTime? Date {
			get => (DateTime?)GetValue(DateProperty);
			set => SetValue(DateProperty, value);
		}
		public string DisplayFormat { get; set; }
		public DateTime MinDate { get; set; } = DateTime.MinValue;
		public DateTime MaxDate { get; set; } = DateTime.MaxValue;
		public bool UseNativePicker { get; set; }
		public DayOfWeek PickerFirstDayOfWeek { get; set; }
		public bool PickerShowTrailingDays { get; set; }
		public DateTime PickerDisplayDate { get; set; } = DateTime.Today;
		public DXCalendarViewType PickerActiveViewType { get; set; }
		public bool IsDateIconVisible { get; set; } = true;
		public bool IsPickerShown {
			get => isPickerShown;
			set {
				isPickerShown = value;
				if(value)
					ShowPicker();
			}
		}
		public event EventHandler DateChanged;
		public event EventHandler<DisableDateEventArgs> PickerDisableDate;
		public event EventHandler<CustomDayOfWeekCellAppearanceEventArgs> PickerCustomDayOfWeekCellAppearance;
		public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomDayCellAppearance;
		public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomMonthCellAppearance;
		public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomYearCellAppearance;

		static DateTime Clamp(DateTime value, DateTime min, DateTime max) {
			return value < min ? min : value > max ? max : value;
		}
		// The calendar asks for every cell it shows in its active view, as the picker does when it opens.
		void ShowPicker() {
			DateTime shown = Date ?? PickerDisplayDate;
			if(PickerActiveViewType == DXCalendarViewType.Day) {
				for(int i = 0; i < 7; i++)
					PickerCustomDayOfWeekCellAppearance?.Invoke(this, new CustomDayOfWeekCellAppearanceEventArgs((DayOfWeek)(((int)PickerFirstDayOfWeek + i) % 7)));
				DateTime first = new DateTime(shown.Year, shown.Month, 1);
				DateTime start = first.AddDays(-(((int)first.DayOfWeek - (int)PickerFirstDayOfWeek + 7) % 7));
				for(int i = 0; i < 42; i++) {
					DateTime day = start.AddDays(i);
					bool isTrailing = day.Month != shown.Month;
					if(isTrailing && !PickerShowTrailingDays)
						continue;
					var disable = new DisableDateEventArgs(day) { IsDisabled = day < MinDate.Date || day > MaxDate.Date };
					PickerDisableDate?.Invoke(this, disable);
					PickerCustomDayCellAppearance?.Invoke(this, new CustomSelectableCellAppearanceEventArgs(day, day == Date?.Date, disable.IsDisabled, isTrailing));
				}
			} else if(PickerActiveViewType == DXCalendarViewType.Month) {
				for(int month = 1; month <= 12; month++)
					PickerCustomMonthCellAppearance?.Invoke(this, new CustomSelectableCellAppearanceEventArgs(new DateTime(shown.Year, month, 1), Date?.Year == shown.Year && Date?.Month == month, false, false));
			} else {
				int decade = shown.Year / 10 * 10;
				for(int year = Math.Max(decade, 1); year < decade + 10; year++)
					PickerCustomYearCellAppearance?.Invoke(this, new CustomSelectableCellAppearanceEventArgs(new DateTime(year, 1, 1), Date?.Year == year, false, false));
			}
		}
	}

	public class TimeEdit : EditBase {
		public static readonly BindableProperty TimeProperty = BindableProperty.Create(nameof(Time), typeof(DateTime?), typeof(TimeEdit), null,
			propertyChanged: (b, o, n) => ((TimeEdit)b).TimeChanged?.Invoke(b, EventArgs.Empty));
		public DateTime? Time {
			get => (DateTime?)GetValue(TimeProperty);
			set => SetValue(TimeProperty, value);
		}
		public TimeSpan? TimeSpan {
			get => Time?.TimeOfDay;
			set => Time = value == null ? null : DateTimeConverter.TimeFromTimeSpan(value.Value);
		}
		public TimeFormatMode TimeFormatMode { get; set; }
		public bool IsTimeIconVisible { get; set; } = true;
		public bool IsPickerShown { get; set; }
		public event EventHandler TimeChanged;
	}

	public class CheckEdit : View {
		public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(CheckEdit), false,
			propertyChanged: (b, o, n) => ((CheckEdit)b).CheckedChanged?.Invoke(b, EventArgs.Empty));
		public bool? IsChecked {
			get => (bool?)GetValue(IsCheckedProperty);
			set => SetValue(IsCheckedProperty, value);
		}
		public bool AllowIndeterminateInput { get; set; }
		public double CheckBoxIndent { get; set; }
		public Thickness Padding { get; set; }
		public CheckBoxPosition CheckBoxPosition { get; set; }
		public TextAlignment CheckBoxAlignment { get; set; }
		public Color CheckedCheckBoxColor { get; set; }
		public Color CheckBoxColor { get; set; }
		public event EventHandler CheckedChanged;
	}

	public class ComboBoxEdit : EditBase {
		public static readonly BindableProperty SelectedValueProperty = BindableProperty.Create(nameof(SelectedValue), typeof(object), typeof(ComboBoxEdit), null,
			propertyChanged: (b, o, n) => ((ComboBoxEdit)b).SelectionChanged?.Invoke(b, EventArgs.Empty));
		public object SelectedValue {
			get => GetValue(SelectedValueProperty);
			set => SetValue(SelectedValueProperty, value);
		}
		public IEnumerable ItemsSource { get; set; }
		public string DisplayMember { get; set; }
		public string ValueMember { get; set; }
		public bool IsFilterEnabled { get; set; }
		public DataFilterCondition FilterCondition { get; set; } = DataFilterCondition.Contains;
		public StringComparison FilterComparisonType { get; set; } = StringComparison.CurrentCultureIgnoreCase;
		public bool IsDropDownIconVisible { get; set; } = true;
		public bool IsDropDownOpen { get; set; }
		public event EventHandler SelectionChanged;
	}

	public abstract class ItemsSourceProviderBase : BindableObject {
		protected internal abstract IEnumerable GetItems(string text);
	}
	public class AutoCompleteEditTextChangedEventArgs : EventArgs {
		public AutoCompleteEditTextChangedEventArgs(AutoCompleteEditTextChangeReason reason) {
			Reason = reason;
		}
		public AutoCompleteEditTextChangeReason Reason { get; }
	}
	// New text asks the items source provider for the suggestions; text set in code reports ProgrammaticChange.
	public class AutoCompleteEdit : EditBase {
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(AutoCompleteEdit), null,
			propertyChanged: (b, o, n) => ((AutoCompleteEdit)b).OnTextChanged());
		public string Text {
			get => (string)GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}
		public IEnumerable ItemsSource { get; set; }
		public ItemsSourceProviderBase ItemsSourceProvider { get; set; }
		public string DisplayMember { get; set; }
		public string NoResultsFoundText { get; set; }
		public LoadingProgressMode LoadingProgressMode { get; set; }
		public IconVisibility SubmitIconVisibility { get; set; }
		public event EventHandler<AutoCompleteEditTextChangedEventArgs> TextChanged;

		void OnTextChanged() {
			if(ItemsSourceProvider != null)
				ItemsSource = ItemsSourceProvider.GetItems(Text);
			TextChanged?.Invoke(this, new AutoCompleteEditTextChangedEventArgs(AutoCompleteEditTextChangeReason.ProgrammaticChange));
		}
	}

	public class DisableDateEventArgs : EventArgs {
		public DisableDateEventArgs(DateTime date) {
			Date = date;
		}
		public DateTime Date { get; }
		public bool IsDisabled { get; set; }
	}
	public class CustomDayOfWeekCellAppearanceEventArgs : EventArgs {
		public CustomDayOfWeekCellAppearanceEventArgs(DayOfWeek dayOfWeek) {
			DayOfWeek = dayOfWeek;
		}
		public DayOfWeek DayOfWeek { get; }
	}
	public class CustomSelectableCellAppearanceEventArgs : EventArgs {
		public CustomSelectableCellAppearanceEventArgs(DateTime date, bool isSelected, bool isDisabled, bool isTrailing) {
			Date = date;
			IsSelected = isSelected;
			IsDisabled = isDisabled;
			IsTrailing = isTrailing;
		}
		public DateTime Date { get; }
		public bool IsSelected { get; }
		public bool IsDisabled { get; }
		public bool IsTrailing { get; }
	}
}
