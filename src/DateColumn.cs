/*
 * Supplies a grid column for DateTime values that uses a DateEdit both as the cell editor and as
 * the auto-row editor. The column's bindable properties hold the picker settings, and SetupEditor
 * copies their current values into each editor it is given. SubscribeEditor then attaches
 * WeakEventHandler wrappers, each built with a lambda that detaches it from that editor, so
 * calendar appearance and date-disabling events raised by the editor are passed on to the column's
 * own events. Edited dates flow back through GetEditValue and the DateChanged handlers, and
 * UpdateEditableViewContent pushes grid values into the editor.
 */
using DevExpress.Data.Utils;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Editors;
using DevExpress.Maui.Editors.Internal;
using System;
using System.Globalization;
using System.Linq;
using Microsoft.Maui.Controls;


namespace DevExpress.Maui.DataGrid {
    /// <summary>
    /// Date-specific column: filtering, grouping, display format and editor creation are set here,
    /// while the editing flow itself belongs to TextColumnBase.
    /// </summary>
    public class DateColumn : TextColumnBase {
        /// <summary>
        /// Defaults of DateTime.MinValue and MaxValue leave the picker range open until these are
        /// set.
        /// </summary>
        public static readonly BindableProperty MinDateProperty = BindableRegistrar<DateColumn>.Register(x => x.MinDate)
            .WithDefaultValue(DateTime.MinValue).AsProperty();
        public static readonly BindableProperty MaxDateProperty = BindableRegistrar<DateColumn>.Register(x => x.MaxDate)
            .WithDefaultValue(DateTime.MaxValue).AsProperty();
        public static readonly BindableProperty UseNativePickerProperty = BindableRegistrar<DateColumn>.Register(x => x.UseNativePicker)
            .WithDefaultValue(false).AsProperty();
        /// <summary>
        /// Registered without a default value but two-way by default, so a binding on this property
        /// can receive the view type back.
        /// </summary>
        public static readonly BindableProperty PickerActiveViewTypeProperty = BindableRegistrar<DateColumn>.Register(x => x.PickerActiveViewType)
            .WithDefaultBinding(BindingMode.TwoWay).AsProperty();
        /// <summary>
        /// This default is read from CurrentCulture once, when the static field is initialized, so
        /// a later culture change does not alter it.
        /// </summary>
        public static readonly BindableProperty PickerFirstDayOfWeekProperty = BindableRegistrar<DateColumn>.Register(x => x.PickerFirstDayOfWeek)
            .WithDefaultValue(CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek).AsProperty();
        public static readonly BindableProperty PickerShowTrailingDaysProperty = BindableRegistrar<DateColumn>.Register(x => x.PickerShowTrailingDays)
            .WithDefaultValue(false).AsProperty();
        /// <summary>
        /// DateTime.Today is captured once, at type initialization, so in an app that runs past
        /// midnight the default stays on the earlier day.
        /// </summary>
        public static readonly BindableProperty PickerDisplayDateProperty = BindableRegistrar<DateColumn>.Register(x => x.PickerDisplayDate)
            .WithDefaultValue(DateTime.Today).AsProperty();
        public static readonly BindableProperty IsDateIconVisibleProperty = BindableRegistrar<DateColumn>.Register(x => x.IsDateIconVisible)
            .WithDefaultValue(false).AsProperty();

        public DateTime MinDate {
            get { return (DateTime)GetValue(MinDateProperty); }
            set { SetValue(MinDateProperty, value); }
        }
        public DateTime MaxDate {
            get { return (DateTime)GetValue(MaxDateProperty); }
            set { SetValue(MaxDateProperty, value); }
        }
        public bool UseNativePicker {
            get { return (bool)GetValue(UseNativePickerProperty); }
            set { SetValue(UseNativePickerProperty, value); }
        }
        public DXCalendarViewType PickerActiveViewType {
            get { return (DXCalendarViewType)GetValue(PickerActiveViewTypeProperty); }
            set { SetValue(PickerActiveViewTypeProperty, value); }
        }
        public DayOfWeek PickerFirstDayOfWeek {
            get { return (DayOfWeek)GetValue(PickerFirstDayOfWeekProperty); }
            set { SetValue(PickerFirstDayOfWeekProperty, value); }
        }
        public bool PickerShowTrailingDays {
            get { return (bool)GetValue(PickerShowTrailingDaysProperty); }
            set { SetValue(PickerShowTrailingDaysProperty, value); }
        }
        public DateTime PickerDisplayDate {
            get { return (DateTime)GetValue(PickerDisplayDateProperty); }
            set { SetValue(PickerDisplayDateProperty, value); }
        }
        public bool IsDateIconVisible {
            get { return (bool)GetValue(IsDateIconVisibleProperty); }
            set { SetValue(IsDateIconVisibleProperty, value); }
        }
        /// <summary>
        /// Raised through OnPickerDisableDate with the editor, not the column, as sender.
        /// </summary>
        public event EventHandler<DisableDateEventArgs> PickerDisableDate;
        public event EventHandler<CustomDayOfWeekCellAppearanceEventArgs> PickerCustomDayOfWeekCellAppearance;
        public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomDayCellAppearance;
        public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomMonthCellAppearance;
        public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomYearCellAppearance;

        /// <summary>
        /// Any FilterMode other than Default makes the auto filter use Lookup; with Default it
        /// matches exact values through Equals.
        /// </summary>
        protected override DataFilterCondition DefaultAutoFilterCondition {
            get {
                if(FilterMode != DataFilterMode.Default)
                    return DataFilterCondition.Lookup;
                return DataFilterCondition.Equals;
            }
        }

        /// <summary>
        /// "d" is the .NET standard short date pattern, so cells show the date without the time,
        /// formatted by culture.
        /// </summary>
        protected override string GetDefaultDisplayText() {
            return "d";
        }

        /// <summary>
        /// Leaving GroupInterval at Default groups rows by Day; any other explicit interval is
        /// passed through unchanged.
        /// </summary>
        protected override DataGroupInterval CalculateActualColumnGroupInterval() {
            if(GroupInterval == DataGroupInterval.Default)
                return DataGroupInterval.Day;
            return GroupInterval;
        }

        /// <summary>
        /// The same DateEdit type is built whether or not isAutoRow is set; the two cases differ
        /// only in SubscribeEditor.
        /// </summary>
        protected override VisualElement CreateEditorCore(bool isAutoRow) {
            return new DateEdit();
        }

	    /// <summary>
	    /// base.SetupEditor runs first so the date-specific settings below are applied after it.
	    /// Values are copied at this moment, so a column property changed later does not reach this
	    /// editor unless setup runs again. The start and end icons are always hidden, leaving only
	    /// the date icon under IsDateIconVisible.
	    /// </summary>
	    protected override void SetupEditor(VisualElement editableView, bool isAutoRow) {
	        base.SetupEditor(editableView, isAutoRow);
            // The cast throws if the view was not created by CreateEditorCore.
            var editor = (DateEdit)editableView;
            EditorsHelper.UpdateValueOnFocus(editor, false);
            editor.UseNativePicker = UseNativePicker;
            editor.PickerFirstDayOfWeek = PickerFirstDayOfWeek;
            editor.PickerShowTrailingDays = PickerShowTrailingDays;
            editor.PickerDisplayDate = PickerDisplayDate;
            editor.PickerActiveViewType = PickerActiveViewType;
            editor.DisplayFormat = DisplayFormat;
            editor.MinDate = MinDate;
            editor.MaxDate = MaxDate;
            editor.IsDateIconVisible = IsDateIconVisible;
            editor.IsEndIconVisible = false;
            editor.IsStartIconVisible = false;
	    }
	    /// <summary>
	    /// Each wrapper is given the column, a callback into one of the column's relay methods, and
	    /// a lambda that removes the handler from the same DateEdit event.
	    /// </summary>
	    protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) {
            var editor = (DateEdit)editableView;
            editor.PickerCustomDayCellAppearance += new WeakEventHandler<DateColumn, CustomSelectableCellAppearanceEventArgs, EventHandler<CustomSelectableCellAppearanceEventArgs>>(this, (x, s, e) => x.OnPickerCustomDayCellAppearance(s, e), (wh, x) => ((DateEdit)x).PickerCustomDayCellAppearance -= wh.Handler, wh => new EventHandler<CustomSelectableCellAppearanceEventArgs>(wh.OnEvent)).Handler;
            editor.PickerCustomDayOfWeekCellAppearance += new WeakEventHandler<DateColumn, CustomDayOfWeekCellAppearanceEventArgs, EventHandler<CustomDayOfWeekCellAppearanceEventArgs>>(this, (x, s, e) => x.OnPickerCustomDayOfWeekCellAppearance(s, e), (wh, x) => ((DateEdit)x).PickerCustomDayOfWeekCellAppearance -= wh.Handler, wh => new EventHandler<CustomDayOfWeekCellAppearanceEventArgs>(wh.OnEvent)).Handler;
            editor.PickerCustomMonthCellAppearance += new WeakEventHandler<DateColumn, CustomSelectableCellAppearanceEventArgs, EventHandler<CustomSelectableCellAppearanceEventArgs>>(this, (x, s, e) => x.OnPickerCustomMonthCellAppearance(s, e), (wh, x) => ((DateEdit)x).PickerCustomMonthCellAppearance -= wh.Handler, wh => new EventHandler<CustomSelectableCellAppearanceEventArgs>(wh.OnEvent)).Handler;
            editor.PickerCustomYearCellAppearance += new WeakEventHandler<DateColumn, CustomSelectableCellAppearanceEventArgs, EventHandler<CustomSelectableCellAppearanceEventArgs>>(this, (x, s, e) => x.OnPickerCustomYearCellAppearance(s, e), (wh, x) => ((DateEdit)x).PickerCustomYearCellAppearance -= wh.Handler, wh => new EventHandler<CustomSelectableCellAppearanceEventArgs>(wh.OnEvent)).Handler;
            editor.PickerDisableDate += new WeakEventHandler<DateColumn, DisableDateEventArgs, EventHandler<DisableDateEventArgs>>(this, (x, s, e) => x.OnPickerDisableDate(s, e), (wh, x) => ((DateEdit)x).PickerDisableDate -= wh.Handler, wh => new EventHandler<DisableDateEventArgs>(wh.OnEvent)).Handler;
            // When isAutoRow is false, DateChanged goes to OnValueChanged with the original sender
            // and args; when it is true, it goes to OnEditorValueChanged with the sender cast to
            // VisualElement.
            if (!isAutoRow)
                editor.DateChanged += new WeakEventHandler<DateColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnValueChanged(s, e), (wh, x) => ((DateEdit)x).DateChanged -= wh.Handler, wh => new EventHandler(wh.OnEvent)).Handler;
            else
                editor.DateChanged += new WeakEventHandler<DateColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnEditorValueChanged((VisualElement)s), (wh, x) => ((DateEdit)x).DateChanged -= wh.Handler, wh => new EventHandler(wh.OnEvent)).Handler;
	    }
	    /// <summary>
	    /// The editor's Date is returned as is, so a cleared editor gives null to the caller.
	    /// </summary>
	    internal override object GetEditValue(VisualElement editableView) {
            return ((DateEdit)editableView).Date;
        }
        /// <summary>
        /// The editor gets focus before its picker is opened, so the picker appears as soon as
        /// editing begins.
        /// </summary>
        internal override void OnOpenEditableView(VisualElement editableView) {
            editableView.Focus();
            ((DateEdit)editableView).IsPickerShown = true;
        }
        /// <summary>
        /// "as DateTime?" turns any value that is not a DateTime, including null, into null, which
        /// clears the editor rather than throwing.
        /// </summary>
        internal override void UpdateEditableViewContent(VisualElement editableView, object value) {
            ((DateEdit)editableView).Date = value as DateTime?;
        }
        /// <summary>
        /// Relays the editor's event to column subscribers; with no subscribers the
        /// null-conditional call does nothing.
        /// </summary>
        internal void OnPickerCustomDayCellAppearance(object sender, CustomSelectableCellAppearanceEventArgs e) {
            PickerCustomDayCellAppearance?.Invoke(sender, e);
        }
        internal void OnPickerCustomDayOfWeekCellAppearance(object sender, CustomDayOfWeekCellAppearanceEventArgs e) {
            PickerCustomDayOfWeekCellAppearance?.Invoke(sender, e);
        }
        internal void OnPickerCustomMonthCellAppearance(object sender, CustomSelectableCellAppearanceEventArgs e) {
            PickerCustomMonthCellAppearance?.Invoke(sender, e);
        }
        internal void OnPickerCustomYearCellAppearance(object sender, CustomSelectableCellAppearanceEventArgs e) {
            PickerCustomYearCellAppearance?.Invoke(sender, e);
        }
        /// <summary>
        /// A subscriber marks dates as disabled through the args it receives from the editor.
        /// </summary>
        internal void OnPickerDisableDate(object sender, DisableDateEventArgs e) {
            PickerDisableDate?.Invoke(sender, e);
        }
        /// <summary>
        /// Double dispatch: the visitor's DateColumn-specific Visit overload is chosen at compile
        /// time from this type.
        /// </summary>
        internal override void Accept(IGridColumnVisitor visitor) {
            visitor.Visit(this);
        }
    }
}
