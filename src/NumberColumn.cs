/*
 * Configures a grid column that edits decimal values through a NumericEdit. The bindable
 * properties only store settings. SetupEditor copies them onto each editor that CreateEditorCore
 * builds, and SubscribeEditor then connects the editor's ValueChanged event back to the column.
 * GetEditValue reads the editor's value, and UpdateEditableViewContent writes an incoming value in
 * after parsing it as a decimal. Editors built for the auto row always allow null, start at 0 and
 * use a different change handler.
 */
using System;
using DevExpress.Maui.Core;
using System.Linq.Expressions;
using Microsoft.Maui.Controls;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.Editors;
using DevExpress.Data.Utils;
using Microsoft.Maui;
namespace DevExpress.Maui.DataGrid {
    public class NumberColumn : TextColumnBase {
        /// <summary>
        /// MinValue and MaxValue default to the full decimal range, so no bound applies until one
        /// is set. StepValue defaults to one.
        /// </summary>
        public static readonly BindableProperty MinValueProperty = BindableRegistrar<NumberColumn>.Register<decimal>(t => t.MinValue).WithDefaultValue(decimal.MinValue).AsProperty();
        public static readonly BindableProperty MaxValueProperty = BindableRegistrar<NumberColumn>.Register<decimal>(t => t.MaxValue).WithDefaultValue(decimal.MaxValue).AsProperty();
        public static readonly BindableProperty StepValueProperty = BindableRegistrar<NumberColumn>.Register<decimal>(t => t.StepValue).WithDefaultValue(decimal.One).AsProperty();
        /// <summary>
        /// Defaults to -1, and the value is passed to the editor unchanged.
        /// </summary>
        public static readonly BindableProperty MaxDecimalDigitCountProperty = BindableRegistrar<NumberColumn>.Register<int>(t => t.MaxDecimalDigitCount).WithDefaultValue(-1).AsProperty();
        /// <summary>
        /// AllowLooping defaults to true, while every other Boolean setting here defaults to false.
        /// </summary>
        public static readonly BindableProperty AllowLoopingProperty = BindableRegistrar<NumberColumn>.Register<bool>(t => t.AllowLooping).WithDefaultValue(true).AsProperty();
        public static readonly BindableProperty SelectValueOnFocusProperty = BindableRegistrar<NumberColumn>.Register<bool>(t => t.SelectValueOnFocus).AsProperty();
        public static readonly BindableProperty AllowNullValueProperty = BindableRegistrar<NumberColumn>.Register<bool>(t => t.AllowNullValue).WithDefaultValue(false).AsProperty();
        public static readonly BindableProperty ReturnTypeProperty = BindableRegistrar<NumberColumn>.Register<ReturnType>(t => t.ReturnType).AsProperty();
        public static readonly BindableProperty UpDownIconAlignmentProperty = BindableRegistrar<NumberColumn>.Register<UpDownIconAlignment>(t => t.UpDownIconAlignment).WithDefaultValue(UpDownIconAlignment.Default).AsProperty();
        public static readonly BindableProperty IsUpDownIconVisibleProperty = BindableRegistrar<NumberColumn>.Register<bool>(t => t.IsUpDownIconVisible).WithDefaultValue(false).AsProperty();
        public decimal MinValue {
            get { return (decimal)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }
        public decimal MaxValue {
            get { return (decimal)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        public decimal StepValue {
            get { return (decimal)GetValue(StepValueProperty); }
            set { SetValue(StepValueProperty, value); }
        }
        public int MaxDecimalDigitCount {
            get { return (int)GetValue(MaxDecimalDigitCountProperty); }
            set { SetValue(MaxDecimalDigitCountProperty, value); }
        }
        public bool AllowLooping {
            get { return (bool)GetValue(AllowLoopingProperty); }
            set { SetValue(AllowLoopingProperty, value); }
        }
        public bool SelectValueOnFocus {
            get { return (bool)GetValue(SelectValueOnFocusProperty); }
            set { SetValue(SelectValueOnFocusProperty, value); }
        }
        public bool AllowNullValue {
            get { return (bool)GetValue(AllowNullValueProperty); }
            set { SetValue(AllowNullValueProperty, value); }
        }
        public ReturnType ReturnType {
            get { return (ReturnType)GetValue(ReturnTypeProperty); }
            set { SetValue(ReturnTypeProperty, value); }
        }
        public UpDownIconAlignment UpDownIconAlignment {
            get { return (UpDownIconAlignment)GetValue(UpDownIconAlignmentProperty); }
            set { SetValue(UpDownIconAlignmentProperty, value); }
        }
        public bool IsUpDownIconVisible {
            get { return (bool)GetValue(IsUpDownIconVisibleProperty); }
            set { SetValue(IsUpDownIconVisibleProperty, value); }
        }
        /// <summary>
        /// Auto-filtering compares numbers with Equals whatever FilterMode is set to.
        /// </summary>
        protected override DataFilterCondition DefaultAutoFilterCondition {
            get { return DataFilterCondition.Equals; }
        }
        protected override TextAlignment GetDefaultHorizontalContentAlignment() {
            return TextAlignment.End;
        }
        /// <summary>
        /// SetupEditor, SubscribeEditor, GetEditValue and UpdateEditableViewContent all cast the
        /// view to NumericEdit. Any other editor type returned here would make those casts throw
        /// InvalidCastException.
        /// </summary>
        protected override VisualElement CreateEditorCore(bool isAutoRow) {
            return new NumericEdit();
        }
        protected override void SetupEditor(VisualElement editableView, bool isAutoRow) {
            base.SetupEditor(editableView, isAutoRow);
            NumericEdit numericEdit = (NumericEdit)editableView;
            numericEdit.DisplayFormat = DisplayFormat;
            numericEdit.MinValue = MinValue;
            numericEdit.MaxValue = MaxValue;
            numericEdit.AllowLooping = AllowLooping;
            // The auto row always permits null, even when AllowNullValue is false.
            numericEdit.AllowNullValue = isAutoRow || AllowNullValue;
            numericEdit.StepValue = StepValue;
            numericEdit.MaxDecimalDigitCount = MaxDecimalDigitCount;
            numericEdit.SelectValueOnFocus = SelectValueOnFocus;
            numericEdit.ReturnType = ReturnType;
            numericEdit.IsUpDownIconVisible = IsUpDownIconVisible;
            numericEdit.UpDownIconAlignment = UpDownIconAlignment;
            // An auto-row editor starts at 0 instead of empty. This assignment comes after
            // MinValue and MaxValue have already been set on the editor.
            if (isAutoRow)
                numericEdit.Value = 0;
        }
        protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) {
            NumericEdit numericEditor = (NumericEdit)editableView;
            // Regular rows send changes to OnValueChanged with the sender and the event arguments.
            // The auto row sends them to OnEditorValueChanged with only the sender, cast to
            // VisualElement. In both branches the third lambda removes the handler from
            // ValueChanged, and the fourth builds the EventHandler that is attached.
            if (!isAutoRow)
                numericEditor.ValueChanged += new WeakEventHandler<NumberColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnValueChanged(s, e), (wh, x) => ((NumericEdit)x).ValueChanged -= wh.Handler, wh => new EventHandler(wh.OnEvent)).Handler;
            else
                numericEditor.ValueChanged += new WeakEventHandler<NumberColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnEditorValueChanged((VisualElement)s), (wh, x) => ((NumericEdit)x).ValueChanged -= wh.Handler, wh => new EventHandler(wh.OnEvent)).Handler;
        }
        internal override object GetEditValue(VisualElement editableView) {
            // Editor values can be null, because UpdateEditableViewContent assigns null when
            // parsing fails.
            return ((NumericEdit)editableView).Value;
        }
        internal override void UpdateEditableViewContent(VisualElement editableView, object value) {
            // Uses decimal.TryParse with the current culture, so text it cannot parse yields null
            // instead of an exception.
            decimal? GetDecimalValue(string stringValue) {
                decimal outValue;
                if (decimal.TryParse(stringValue, out outValue))
                    return outValue;
                return null;
            }
            ((NumericEdit)editableView).Value = GetDecimalValue(value?.ToString());
        }
        internal override void OnOpenEditableView(VisualElement editableView) {
            // When the editor opens, focus moves to the first focusable element inside it.
            InputHelper.FocusFirstFocusable(editableView, true);
        }
        /// <summary>
        /// The visitor receives this column typed as NumberColumn.
        /// </summary>
        internal override void Accept(Internal.IGridColumnVisitor visitor) {
            visitor.Visit(this);
        }
    }
}
