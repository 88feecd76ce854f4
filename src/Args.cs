/*
 * Event argument types for the data grid's callbacks. Many of them share one pattern: an internal
 * constructor, an internal Set that overwrites the per-call fields before the event is raised, and
 * a Clear that drops item and value references afterwards, so one instance can be refilled for
 * each callback. Handlers return results by writing settable properties such as Result,
 * GroupsEqual, Visible, DisplayText, Value or the colors. CustomSummaryEventArgs holds no state of
 * its own and reads and writes everything through a wrapped data-layer args object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Platform;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.Editors;
using DevExpress.Data;

namespace DevExpress.Maui.DataGrid {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AutoCompleteColumnTextChangedEventArgs : EventArgs {
        public AutoCompleteColumnTextChangedEventArgs(AutoCompleteEdit editor, AutoCompleteEditTextChangeReason reason) {
            AutoCompleteEdit = editor;
            Reason = reason;
        }
        public AutoCompleteEdit AutoCompleteEdit { get; private set; }
        public AutoCompleteEditTextChangeReason Reason { get; private set; }
    }
    /// <summary>
    /// RowHandle, FieldName, Value and DisplayText read the wrapped cellData each time they are
    /// accessed, so they reflect its current state. Only Value and DisplayText check for a null
    /// cellData, returning null and an empty string in that case.
    /// </summary>
    class CustomizeCellEventArgs : EventArgs {
        readonly CellData cellData;
        internal CustomizeCellEventArgs(CellData cellData) {
            this.cellData = cellData;
        }
        public bool IsSelected { get; internal set; }
        public Color BackgroundColor { get; set; }
        public Color ForeColor { get; set; }
        public int RowHandle { get { return cellData.Index.RowHandle; } }
        public string FieldName { get { return cellData.Index.FieldName; } }
        public object Value {
            get {
                if(cellData == null) return null;
                return cellData.Value;
            }
        }
        public bool Handled { get; set; }
        public string DisplayText {
            get {
                // Fallback chain: use DisplayText if it is not null, otherwise Value.ToString(),
                // otherwise an empty string. For example, a null DisplayText with Value 42 yields
                // "42", and a null DisplayText with a null Value yields "".
                if(cellData != null) return cellData.DisplayText == null ? cellData.Value == null ? string.Empty : cellData.Value.ToString() : cellData.DisplayText;
                else return string.Empty;
            }
        }
    }
    /// <summary>
    /// Handlers read the submitted field values and the edited item, then report problems by adding
    /// entries to Errors, keyed by string.
    /// </summary>
    public class EditFormValidationEventArgs : EventArgs {
        public IReadOnlyDictionary<string, object> Values { get; private set; }
        public object Item { get; private set; }
        public Dictionary<string, string> Errors { get; private set; }
        public EditFormValidationEventArgs(IReadOnlyDictionary<string, object> values, object item) {
            Values = values;
            Item = item;
            // Each instance starts with its own empty dictionary, so errors from another
            // validation pass are never carried over.
            Errors = new Dictionary<string, string>();
        }
    }
    public class CustomCellAppearanceEventArgs : EventArgs {
        /// <summary>
        /// Item invokes this delegate on every read, so the row object is fetched only when a
        /// handler asks for it.
        /// </summary>
        Func<object> getItem;
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public string FieldName { get { return Column.FieldName; } }
        public object Item { get { return getItem.Invoke(); } }

        public Color BackgroundColor { get; set; }
        public Color FontColor { get; set; }
        public double FontSize { get; set; }
        public string FontFamily { get; set; }
        public Microsoft.Maui.Controls.FontAttributes FontAttributes { get; set; }
        public Microsoft.Maui.TextDecorations TextDecorations { get; set; }
        internal CustomCellAppearanceEventArgs() { }
        /// <summary>
        /// Seeds every appearance property from the column's actual appearance, and handlers may
        /// override any of them. When isSelected is true, BackgroundColor takes SelectionColor and
        /// FontColor takes SelectionFontColor; otherwise the plain BackgroundColor and FontColor
        /// are used. The font size, family, attributes and decorations are copied the same way in
        /// both cases.
        /// </summary>
        internal void Set(GridColumnActualAppearance appearance, int rowHandle, GridColumn column, bool isSelected, Func<object> getItem) {
            this.getItem = getItem;
            RowHandle = rowHandle;
            Column = column;
            BackgroundColor = isSelected ? appearance.SelectionColor : appearance.BackgroundColor;
            FontColor = isSelected ? appearance.SelectionFontColor : appearance.FontColor;
            FontSize = appearance.FontSize;
            FontFamily = appearance.FontFamily;
            FontAttributes = appearance.FontAttributes;
            TextDecorations = appearance.TextDecorations;
        }
        /// <summary>
        /// Releases the item delegate and the column. RowHandle and the appearance values stay as
        /// they are until the next Set.
        /// </summary>
        internal void Clear() {
            getItem = null;
            Column = null;
        }
    }
    /// <summary>
    /// Inherits the Cancel flag from CancelEventArgs, so a handler can reject the generated column.
    /// </summary>
    public class AutoGeneratingColumnEventArgs : CancelEventArgs {
        public GridColumn Column { get; private set; }
        internal AutoGeneratingColumnEventArgs(GridColumn column) {
            Column = column;
        }
    }
    public class CustomFilterEventArgs : EventArgs {
        public object Item { get; private set; }
        public int SourceIndex { get; private set; }
        public bool Visible { get; set; }
        internal CustomFilterEventArgs() { }
        /// <summary>
        /// Visible is seeded with the incoming visibility, so a handler that leaves it alone keeps
        /// the default outcome.
        /// </summary>
        internal void Set(int sourceIndex, object item, bool visible) {
            SourceIndex = sourceIndex;
            Item = item;
            Visible = visible;
        }
        internal void Clear() {
            Item = null;
        }
    }
    public class CustomSortEventArgs : EventArgs {
        public GridColumn Column { get; }
        public object Value1 { get; private set; }
        public object Value2 { get; private set; }
        public int SourceIndex1 { get; private set; }
        public int SourceIndex2 { get; private set; }
        public int? Result { get; set; }
        internal CustomSortEventArgs(GridColumn column) {
            Column = column;
        }
        internal void Set(int sourceIndex1, int sourceIndex2, object value1, object value2) {
            SourceIndex1 = sourceIndex1;
            SourceIndex2 = sourceIndex2;
            Value1 = value1;
            Value2 = value2;
            // Resetting Result to null stops a comparison from a previous pair leaking into this
            // one. Null means no handler supplied an order.
            Result = null;
        }
        internal void Clear() {
            Value1 = null;
            Value2 = null;
        }
    }
    public class CustomGroupEventArgs : EventArgs {
        public GridColumn Column { get; }
        public object Value1 { get; private set; }
        public object Value2 { get; private set; }
        public int SourceIndex1 { get; private set; }
        public int SourceIndex2 { get; private set; }
        public bool? GroupsEqual { get; set; }
        internal CustomGroupEventArgs(GridColumn column) {
            Column = column;
        }
        internal void Set(int sourceIndex1, int sourceIndex2, object value1, object value2) {
            SourceIndex1 = sourceIndex1;
            SourceIndex2 = sourceIndex2;
            Value1 = value1;
            Value2 = value2;
            // GroupsEqual is reset to null for each pair, so leaving it unset means no handler
            // made a decision.
            GroupsEqual = null;
        }
        internal void Clear() {
            Value1 = null;
            Value2 = null;
        }
    }
    public class CustomUnboundDataEventArgs : EventArgs {
        public GridColumn Column { get; }
        public int SourceIndex { get; private set; }
        public object Item { get; private set; }
        public bool IsGetData { get; private set; }
        /// <summary>
        /// Defined as the negation of IsGetData, so exactly one of the two flags is true.
        /// </summary>
        public bool IsSetData { get { return !IsGetData; } }
        public object Value { get; set; }
        internal CustomUnboundDataEventArgs(GridColumn column) {
            Column = column;
        }
        /// <summary>
        /// Value is seeded with the passed value and stays writable, so a handler can read it or
        /// replace it.
        /// </summary>
        internal void Set(int sourceIndex, object item, object value, bool isGetData) {
            SourceIndex = sourceIndex;
            Item = item;
            Value = value;
            IsGetData = isGetData;
        }
        internal void Clear() {
            Item = null;
            Value = null;
        }
    }
    public class CustomGroupDisplayTextEventArgs : EventArgs {
        public GridColumn Column { get; }
        public int RowHandle { get; private set; }
        public object Value { get; private set; }
        public string DisplayText { get; set; }
        internal CustomGroupDisplayTextEventArgs(GridColumn column) {
            Column = column;
        }
        /// <summary>
        /// DisplayText starts as the grid's own text, and a handler can replace it.
        /// </summary>
        internal void Set(int rowHandle, object value, string displayText) {
            RowHandle = rowHandle;
            Value = value;
            DisplayText = displayText;
        }
        internal void Clear() {
            Value = null;
        }
    }
    public class CustomCellDisplayTextEventArgs : EventArgs {
        public GridColumn Column { get; }
        public int RowHandle { get; private set; }
        public object Value { get; private set; }
        public string DisplayText { get; set; }
        internal CustomCellDisplayTextEventArgs(GridColumn column) {
            Column = column;
        }
        internal void Set(int rowHandle, object value, string displayText) {
            RowHandle = rowHandle;
            Value = value;
            DisplayText = displayText;
        }
        internal void Clear() {
            Value = null;
        }
    }
    public class CustomSummaryEventArgs : EventArgs {
        /// <summary>
        /// Every public member forwards to this object, so the instance only carries data between
        /// Set and Clear.
        /// </summary>
        DevExpress.Data.CustomSummaryEventArgs dataArgs;
        public bool IsGroupSummary { get { return dataArgs.IsGroupSummary; } }
        public bool IsTotalSummary { get { return dataArgs.IsTotalSummary; } }
        /// <summary>
        /// Casts the data-layer summary item to GridColumnSummary, and FieldName is read from that
        /// result.
        /// </summary>
        public GridColumnSummary SummaryItem { get { return (GridColumnSummary)dataArgs.Item; } }
        public string FieldName { get { return SummaryItem.FieldName; } }
        public object Value { get { return dataArgs.FieldValue; } }
        public object Item { get { return dataArgs.Row; } }
        public int RowHandle { get { return dataArgs.RowHandle; } }
        public int GroupRowHandle { get { return dataArgs.GroupRowHandle; } }
        /// <summary>
        /// Converts between the two enum types by their underlying value.
        /// </summary>
        public DevExpress.Maui.Core.DataSummaryProcess SummaryProcess { get { return (DevExpress.Maui.Core.DataSummaryProcess)dataArgs.SummaryProcess; } }
        /// <summary>
        /// Writes go straight into the wrapped data-layer args, which is how a handler's result
        /// reaches the summary calculation.
        /// </summary>
        public object TotalValue { get { return dataArgs.TotalValue; } set { dataArgs.TotalValue = value; } }
        public bool TotalValueReady { get { return dataArgs.TotalValueReady; } set { dataArgs.TotalValueReady = value; } }
        internal CustomSummaryEventArgs() { }
        internal void Set(DevExpress.Data.CustomSummaryEventArgs dataArgs) {
            this.dataArgs = dataArgs;
        }
        internal void Clear() {
            dataArgs = null;
        }
        #region Obsolete
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use Value instead.")]
        public object FieldValue { get { return Value; } }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use Item instead.")]
        public object GetValue(string fieldName) {
            return dataArgs.GetValue(fieldName);
        }
        #endregion
    }
    public class SelectionChangedEventArgs : EventArgs {
        public object Item { get; private set; }
        public int RowHandle { get; private set; }
        internal SelectionChangedEventArgs() { }
        internal void Set(int rowHandle, object item) {
            Item = item;
            RowHandle = rowHandle;
        }
        internal void Clear() {
            Item = null;
        }
    }
    public class DataGridGestureEventArgs : EventArgs {
        public string FieldName { get; private set; }
        public int RowHandle { get; private set; }
        public object Item { get; private set; }
        public DataGridElement Element { get; private set; }
        /// <summary>
        /// Item is looked up from the grid by row handle once, at Set time, not on each read.
        /// </summary>
        internal void Set(DataGridView grid, int rowHandle, string fieldName, DataGridElement element) {
            RowHandle = rowHandle;
            FieldName = fieldName;
            Element = element;
            Item = grid.GetRowItem(rowHandle);
        }
        internal void Clear() {
            Item = null;
        }
        /// <summary>
        /// Unlike most of the args types here, this one has a public constructor.
        /// </summary>
        public DataGridGestureEventArgs() {

        }
    }
    public class RowEventArgs : EventArgs {
        public int RowHandle { get; private set; }
        internal RowEventArgs() { }
        internal void Set(int rowHandle) {
            RowHandle = rowHandle;
        }
    }
}
