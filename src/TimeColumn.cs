/*
 * Implements a grid column for time values that edits them with a TimeEdit. TimeFormatMode selects
 * a 24-hour or 12-hour default display format and raises a DisplayFormat change when it is
 * switched. Editor events are wired through weak handlers, going to OnValueChanged for ordinary
 * rows and to OnEditorValueChanged for the auto row. Values travel between editor and data as
 * DateTime or TimeSpan, depending on the column's data type.
 */
using System;
using System.Linq.Expressions;
using DevExpress.Data.Utils;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Editors;
using DevExpress.Maui.Editors.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid {
	public class TimeColumn : TextColumnBase {
		/// <summary>
		/// Defaults to 24-hour display, so the default format is "HH:mm".
		/// </summary>
		public static readonly BindableProperty TimeFormatModeProperty = BindableRegistrar<TimeColumn>
			.Register(x => x.TimeFormatMode)
			.WithDefaultValue(TimeFormatMode.HourFormat24)
			.WithDefaultBinding()
			.WhenChanged((x, o, n) => { x.OnTimeFormatModeChanged(); })
			.AsProperty();
		public TimeFormatMode TimeFormatMode {
			get { return (TimeFormatMode)GetValue(TimeFormatModeProperty); }
			set { SetValue(TimeFormatModeProperty, value); }
		}

		public static readonly BindableProperty IsTimeIconVisibleProperty = BindableRegistrar<TimeColumn>
			.Register(x => x.IsTimeIconVisible)
			.WithDefaultValue(false)
			.WithDefaultBinding()
			.AsProperty();
		public bool IsTimeIconVisible {
			get { return (bool)GetValue(IsTimeIconVisibleProperty); }
			set { SetValue(IsTimeIconVisibleProperty, value); }
		}

		/// <summary>
		/// In every filter mode the auto filter matches the exact time.
		/// </summary>
		protected override DataFilterCondition DefaultAutoFilterCondition { get { return DataFilterCondition.Equals; } }
		/// <summary>
		/// For 14:30 the 12-hour pattern "hh:mm tt" gives "02:30 PM", while the 24-hour pattern
		/// "HH:mm" gives "14:30".
		/// </summary>
		protected override string GetDefaultDisplayText() {
			return !EditorsHelper.GetIs24HourFormat(TimeFormatMode) ? "hh:mm tt" : "HH:mm";
		}
		/// <summary>
		/// With no group interval set, rows group by the exact time value.
		/// </summary>
		protected override DataGroupInterval CalculateActualColumnGroupInterval() {
			if(GroupInterval == DataGroupInterval.None) {
				return DataGroupInterval.Value;
			}
			return GroupInterval;
		}
		/// <summary>
		/// GetDefaultDisplayText depends on TimeFormatMode, so a mode change is reported as a
		/// DisplayFormat change.
		/// </summary>
		protected virtual void OnTimeFormatModeChanged() {
			OnPropertyChanged(DisplayFormatProperty.PropertyName);
		}
		protected override VisualElement CreateEditorCore(bool isAutoRow) {
			return new TimeEdit();
		}
		protected override void SetupEditor(VisualElement editableView, bool isAutoRow) {
			base.SetupEditor(editableView, isAutoRow);
			TimeEdit timeEditor = (TimeEdit)editableView;
			EditorsHelper.UpdateValueOnFocus(timeEditor, false);
			timeEditor.TimeFormatMode = TimeFormatMode;
			timeEditor.IsTimeIconVisible = IsTimeIconVisible;
			timeEditor.IsEndIconVisible = false;
			timeEditor.IsStartIconVisible = false;
		}
		protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) {
			TimeEdit timeEditor = (TimeEdit)editableView;
			// The weak handler gets an unsubscribe lambda that detaches it from TimeChanged.
			// Ordinary rows report through OnValueChanged, the auto row through
			// OnEditorValueChanged with the editor.
			if(!isAutoRow)
				timeEditor.TimeChanged += new WeakEventHandler<TimeColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnValueChanged(s, e), (wh, x) => ((TimeEdit)x).TimeChanged -= wh.Handler, wh => wh.OnEvent).Handler;
			else
				timeEditor.TimeChanged += new WeakEventHandler<TimeColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnEditorValueChanged((VisualElement)s), (wh, x) => ((TimeEdit)x).TimeChanged -= wh.Handler, wh => wh.OnEvent).Handler;
		}
		/// <summary>
		/// A column type that accepts DateTime, such as DateTime, DateTime? or object, receives
		/// Time. A TimeSpan column fails the check and receives TimeSpan.
		/// </summary>
		internal override object GetEditValue(VisualElement editableView) {
			Type columnType = GetColumnDataType();
			TimeEdit edit = editableView as TimeEdit;
			if(columnType.IsAssignableFrom(typeof(DateTime))) return edit.Time;
			return edit.TimeSpan;
		}
		/// <summary>
		/// Focuses the editor before opening its picker.
		/// </summary>
		internal override void OnOpenEditableView(VisualElement editableView) {
			editableView.Focus();
			(editableView as TimeEdit).IsPickerShown = true;
		}
		/// <summary>
		/// Null clears the editor. Any value that is not a DateTime is cast to TimeSpan, and that
		/// cast throws for other types.
		/// </summary>
		internal override void UpdateEditableViewContent(VisualElement editableView, object value) {
			TimeEdit timeEditor = (TimeEdit)editableView;
			if(value == null) timeEditor.Time = null;
			else if(value is DateTime) timeEditor.Time = (DateTime)value;
			else timeEditor.TimeSpan = (TimeSpan)value;
		}
		/// <summary>
		/// Double dispatch, so the visitor runs its TimeColumn overload.
		/// </summary>
		internal override void Accept(IGridColumnVisitor visitor) {
			visitor.Visit(this);
		}
	}
}
