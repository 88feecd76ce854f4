/*
 * Describes one column of a data grid: which data field it shows, where and how wide it sits, how
 * it sorts, groups and filters, and how its cells and header look, all held as bindable
 * properties. Every change to a property declared in this base class is passed on through the
 * internal AfterPropertyChanged event. Derived columns supply their own defaults, their in-place
 * editor and visitor dispatch through the virtual and abstract members. For editing, CreateEditor
 * builds an editor, and GetEditValue and UpdateEditableViewContent move values in and out of it.
 * Auto-filter editors send typed values through ApplyAutoFilterValue, which ends up setting
 * AutoFilterValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using DevExpress.Data;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Utils;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.DataGrid {
    /// <summary>
    /// Base of every grid column. A change of any property declared here is reported through
    /// AfterPropertyChanged; properties of derived columns report only where they call
    /// RaiseAfterPropertyChanged themselves.
    /// </summary>
    public abstract class GridColumn : Element, IAppearanceOwner {
        /// <summary>
        /// Names of the bindable properties declared on GridColumn, shared by all instances. It is
        /// built once, on the first property change of any column, and then only read.
        /// OnPropertyChanged uses it to decide whether a change is forwarded to
        /// AfterPropertyChanged.
        /// </summary>
        static HashSet<string> ownPropertyNames;

        /// <summary>
        /// Several defaults below act as "not set" markers rather than real values: VisibleIndex
        /// and SortIndex start at -1, ShowFilterIcon and HorizontalHeaderAlignment start at null,
        /// and the enums start at Default or None. Every field must stay public static, because the
        /// reflection scan in OnPropertyChanged finds properties only through these fields.
        /// </summary>
        public static readonly BindableProperty FieldNameProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, string>(o => o.FieldName, null);
        public static readonly BindableProperty CaptionProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, string>(o => o.Caption, null);
        public static readonly BindableProperty EditFormCaptionProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, string>(o => o.EditFormCaption, null);
        public static readonly BindableProperty IsVisibleProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, bool>(o => o.IsVisible, true);
        public static readonly BindableProperty VisibleIndexProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, int>(o => o.VisibleIndex, -1);
        public static readonly BindableProperty WidthProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, GridLength>(o => o.Width, GridLength.Star);
        public static readonly BindableProperty MinWidthProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, double>(o => o.MinWidth, 50d);
        public static readonly BindableProperty MaxWidthProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, double>(o => o.MaxWidth, double.PositiveInfinity);
        public static readonly BindableProperty FixedStyleProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, FixedStyle>(o => o.FixedStyle, FixedStyle.None);
        public static readonly BindableProperty RowProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, int>(o => o.Row, 0);
        public static readonly BindableProperty ColumnProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, int>(o => o.Column, 0);
        public static readonly BindableProperty RowSpanProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, int>(o => o.RowSpan, 1);
        public static readonly BindableProperty ColumnSpanProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, int>(o => o.ColumnSpan, 1);
        public static readonly BindableProperty SortOrderProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DataSortOrder>(o => o.SortOrder, DataSortOrder.None);
        public static readonly BindableProperty SortIndexProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, int>(o => o.SortIndex, -1);
        public static readonly BindableProperty AllowSortProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, bool>(o => o.AllowSort, true);
        public static readonly BindableProperty IsGroupedProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, bool>(o => o.IsGrouped, false);
        public static readonly BindableProperty GroupIntervalProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DataGroupInterval>(o => o.GroupInterval, DataGroupInterval.Default);
        public static readonly BindableProperty AllowGroupProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DefaultBoolean>(o => o.AllowGroup, DefaultBoolean.Default);
        public static readonly BindableProperty IsReadOnlyProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, bool>(o => o.IsReadOnly, false);
        public static readonly BindableProperty UnboundTypeProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, UnboundDataType>(o => o.UnboundType, UnboundDataType.Default);
        public static readonly BindableProperty DisplayFormatProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, string>(o => o.DisplayFormat, null);
        public static readonly BindableProperty AllowAutoFilterProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, bool>(o => o.AllowAutoFilter, true);
        public static readonly BindableProperty AutoFilterValueProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, object>(o => o.AutoFilterValue, null);
        public static readonly BindableProperty AutoFilterConditionProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DataFilterCondition>(o => o.AutoFilterCondition, DataFilterCondition.Default);
        public static readonly BindableProperty FilterModeProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DataFilterMode>(o => o.FilterMode, DataFilterMode.Default);
        public static readonly BindableProperty ShowFilterIconProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, bool?>(o => o.ShowFilterIcon, null);
        public static readonly BindableProperty HorizontalContentAlignmentProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, TextAlignment>(o => o.HorizontalContentAlignment, TextAlignment.Start);
        public static readonly BindableProperty VerticalContentAlignmentProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, TextAlignment>(o => o.VerticalContentAlignment, TextAlignment.Center);
        public static readonly BindableProperty HorizontalHeaderAlignmentProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, TextAlignment?>(o => o.HorizontalHeaderAlignment, null);
        public static readonly BindableProperty HeaderCaptionLineBreakModeProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, LineBreakMode>(o => o.HeaderCaptionLineBreakMode, LineBreakMode.TailTruncation);
        public static readonly BindableProperty HeaderContentTemplateProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DataTemplate>(o => o.HeaderContentTemplate, null);
        public static readonly BindableProperty GroupCaptionTemplateProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DataTemplate>(o => o.GroupCaptionTemplate, null);
        public static readonly BindableProperty TotalSummaryTemplateProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, DataTemplate>(o => o.TotalSummaryTemplate, null);
        public static readonly BindableProperty BackgroundColorProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, Color>(o => o.BackgroundColor, DXColor.Default);
        public static readonly BindableProperty PaddingProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, Thickness>(o => o.Padding, default(Thickness));
        public static readonly BindableProperty HeaderBackgroundColorProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, Color>(o => o.HeaderBackgroundColor, DXColor.Default);
        public static readonly BindableProperty HeaderBorderColorProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, Color>(o => o.HeaderBorderColor, DXColor.Default);
        public static readonly BindableProperty HeaderBottomBorderColorProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, Color>(o => o.HeaderBottomBorderColor, DXColor.Default);
        public static readonly BindableProperty HeaderFontColorProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, Color>(o => o.HeaderFontColor, DXColor.Default);
        public static readonly BindableProperty HeaderFontFamilyProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, string>(o => o.HeaderFontFamily, null);
        public static readonly BindableProperty HeaderFontSizeProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, double>(o => o.HeaderFontSize, 0d);
        public static readonly BindableProperty HeaderFontAttributesProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, FontAttributes>(o => o.HeaderFontAttributes, FontAttributes.None);
        public static readonly BindableProperty HeaderTextDecorationsProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, TextDecorations>(o => o.HeaderTextDecorations, TextDecorations.None);
        public static readonly BindableProperty HeaderPaddingProperty = BindingUtils.Instance.CreateBindableProperty<GridColumn, Thickness>(o => o.HeaderPadding, default(Thickness));

        /// <summary>
        /// Event-argument objects, one of each kind per column. They are created the first time
        /// they are needed and then reused through the properties further down.
        /// </summary>
        CustomSortEventArgs customSortEventArgs;
        CustomGroupEventArgs customGroupEventArgs;
        CustomUnboundDataEventArgs customUnboundDataEventArgs;
        CustomGroupDisplayTextEventArgs customGroupDisplayTextEventArgs;
        CustomCellDisplayTextEventArgs customCellDisplayTextEventArgs;

        /// <summary>
        /// The appearance object gets this column, which implements IAppearanceOwner. It exists for
        /// the column's whole life, and ActualAppearance never changes after construction.
        /// </summary>
        protected GridColumn() {
            ActualAppearance = new GridColumnActualAppearance(this);
        }

        public string FieldName {
            get { return (string)GetValue(FieldNameProperty); }
            set { SetValue(FieldNameProperty, value); }
        }
        public string Caption {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }
        public string EditFormCaption {
            get { return (string)GetValue(EditFormCaptionProperty); }
            set { SetValue(EditFormCaptionProperty, value); }
        }
        public bool IsVisible {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }
        public int VisibleIndex {
            get { return (int)GetValue(VisibleIndexProperty); }
            set { SetValue(VisibleIndexProperty, value); }
        }
        public GridLength Width {
            get { return (GridLength)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }
        public double MinWidth {
            get { return (double)GetValue(MinWidthProperty); }
            set { SetValue(MinWidthProperty, value); }
        }
        public double MaxWidth {
            get { return (double)GetValue(MaxWidthProperty); }
            set { SetValue(MaxWidthProperty, value); }
        }
        public FixedStyle FixedStyle {
            get { return (FixedStyle)GetValue(FixedStyleProperty); }
            set { SetValue(FixedStyleProperty, value); }
        }
        public int Row {
            get { return (int)GetValue(RowProperty); }
            set { SetValue(RowProperty, value); }
        }
        public int Column {
            get { return (int)GetValue(ColumnProperty); }
            set { SetValue(ColumnProperty, value); }
        }
        public int RowSpan {
            get { return (int)GetValue(RowSpanProperty); }
            set { SetValue(RowSpanProperty, value); }
        }
        public int ColumnSpan {
            get { return (int)GetValue(ColumnSpanProperty); }
            set { SetValue(ColumnSpanProperty, value); }
        }
        public DataSortOrder SortOrder {
            get { return (DataSortOrder)GetValue(SortOrderProperty); }
            set { SetValue(SortOrderProperty, value); }
        }
        public int SortIndex {
            get { return (int)GetValue(SortIndexProperty); }
            set { SetValue(SortIndexProperty, value); }
        }
        public bool AllowSort {
            get { return (bool)GetValue(AllowSortProperty); }
            set { SetValue(AllowSortProperty, value); }
        }
        public bool IsGrouped {
            get { return (bool)GetValue(IsGroupedProperty); }
            set { SetValue(IsGroupedProperty, value); }
        }
        public DataGroupInterval GroupInterval {
            get { return (DataGroupInterval)GetValue(GroupIntervalProperty); }
            set { SetValue(GroupIntervalProperty, value); }
        }
        public DefaultBoolean AllowGroup {
            get { return (DefaultBoolean)GetValue(AllowGroupProperty); }
            set { SetValue(AllowGroupProperty, value); }
        }
        public bool IsReadOnly {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }
        public UnboundDataType UnboundType {
            get { return (UnboundDataType)GetValue(UnboundTypeProperty); }
            set { SetValue(UnboundTypeProperty, value); }
        }
        /// <summary>
        /// Until it is set, the column type's own format applies (for example, the short date of a
        /// date column); null means the value's plain text.
        /// </summary>
        public string DisplayFormat {
            // IsSet tells an unset value from an explicit one. Setting DisplayFormat to null
            // therefore returns null, even when a derived column's GetDefaultDisplayText would
            // give a format. Only clearing the value brings the type default back.
            get { return IsSet(DisplayFormatProperty) ? (string)GetValue(DisplayFormatProperty) : GetDefaultDisplayText(); }
            set { SetValue(DisplayFormatProperty, value); }
        }
        public bool AllowAutoFilter {
            get { return (bool)GetValue(AllowAutoFilterProperty); }
            set { SetValue(AllowAutoFilterProperty, value); }
        }
        public object AutoFilterValue {
            get { return GetValue(AutoFilterValueProperty); }
            set { SetValue(AutoFilterValueProperty, value); }
        }
        /// <summary>
        /// Left unset or set to Default, the column type's own condition applies, which may depend
        /// on FilterMode.
        /// </summary>
        public DataFilterCondition AutoFilterCondition {
            get {
                var condition = (DataFilterCondition)GetValue(AutoFilterConditionProperty);
                // Setting Default explicitly behaves the same as never setting it. On this base
                // class both give Contains, while a derived column may override
                // DefaultAutoFilterCondition.
                return condition == DataFilterCondition.Default ? DefaultAutoFilterCondition : condition;
            }
            set { SetValue(AutoFilterConditionProperty, value); }
        }
        public DataFilterMode FilterMode {
            get { return (DataFilterMode)GetValue(FilterModeProperty); }
            set { SetValue(FilterModeProperty, value); }
        }
        public bool? ShowFilterIcon {
            get { return (bool?)GetValue(ShowFilterIconProperty); }
            set { SetValue(ShowFilterIconProperty, value); }
        }
        public TextAlignment HorizontalContentAlignment {
            // The bindable default, Start, is returned only after an explicit set. While unset,
            // the virtual GetDefaultHorizontalContentAlignment decides, so a derived column can
            // align its cells differently by default.
            get { return IsSet(HorizontalContentAlignmentProperty) ? (TextAlignment)GetValue(HorizontalContentAlignmentProperty) : GetDefaultHorizontalContentAlignment(); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }
        public TextAlignment VerticalContentAlignment {
            get { return (TextAlignment)GetValue(VerticalContentAlignmentProperty); }
            set { SetValue(VerticalContentAlignmentProperty, value); }
        }
        public TextAlignment? HorizontalHeaderAlignment {
            get { return (TextAlignment?)GetValue(HorizontalHeaderAlignmentProperty); }
            set { SetValue(HorizontalHeaderAlignmentProperty, value); }
        }
        public LineBreakMode HeaderCaptionLineBreakMode {
            get { return (LineBreakMode)GetValue(HeaderCaptionLineBreakModeProperty); }
            set { SetValue(HeaderCaptionLineBreakModeProperty, value); }
        }
        public DataTemplate HeaderContentTemplate {
            get { return (DataTemplate)GetValue(HeaderContentTemplateProperty); }
            set { SetValue(HeaderContentTemplateProperty, value); }
        }
        public DataTemplate GroupCaptionTemplate {
            get { return (DataTemplate)GetValue(GroupCaptionTemplateProperty); }
            set { SetValue(GroupCaptionTemplateProperty, value); }
        }
        public DataTemplate TotalSummaryTemplate {
            get { return (DataTemplate)GetValue(TotalSummaryTemplateProperty); }
            set { SetValue(TotalSummaryTemplateProperty, value); }
        }
        public Color BackgroundColor {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }
        public Thickness Padding {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }
        public Color HeaderBackgroundColor {
            get { return (Color)GetValue(HeaderBackgroundColorProperty); }
            set { SetValue(HeaderBackgroundColorProperty, value); }
        }
        public Color HeaderBorderColor {
            get { return (Color)GetValue(HeaderBorderColorProperty); }
            set { SetValue(HeaderBorderColorProperty, value); }
        }
        public Color HeaderBottomBorderColor {
            get { return (Color)GetValue(HeaderBottomBorderColorProperty); }
            set { SetValue(HeaderBottomBorderColorProperty, value); }
        }
        public Color HeaderFontColor {
            get { return (Color)GetValue(HeaderFontColorProperty); }
            set { SetValue(HeaderFontColorProperty, value); }
        }
        public string HeaderFontFamily {
            get { return (string)GetValue(HeaderFontFamilyProperty); }
            set { SetValue(HeaderFontFamilyProperty, value); }
        }
        [TypeConverter(typeof(FontSizeConverter))]
        public double HeaderFontSize {
            get { return (double)GetValue(HeaderFontSizeProperty); }
            set { SetValue(HeaderFontSizeProperty, value); }
        }
        public FontAttributes HeaderFontAttributes {
            get { return (FontAttributes)GetValue(HeaderFontAttributesProperty); }
            set { SetValue(HeaderFontAttributesProperty, value); }
        }
        public TextDecorations HeaderTextDecorations {
            get { return (TextDecorations)GetValue(HeaderTextDecorationsProperty); }
            set { SetValue(HeaderTextDecorationsProperty, value); }
        }
        public Thickness HeaderPadding {
            get { return (Thickness)GetValue(HeaderPaddingProperty); }
            set { SetValue(HeaderPaddingProperty, value); }
        }

        /// <summary>
        /// This never returns null, because the constructor creates it.
        /// </summary>
        public GridColumnActualAppearance ActualAppearance { get; }
        /// <summary>
        /// The caption, or the field name split into words: "UnitPrice" shows as "Unit Price".
        /// </summary>
        public string ActualCaption {
            get {
                if(!string.IsNullOrEmpty(Caption))
                    return Caption;
                // A space goes between a lowercase letter or digit and the uppercase letter after
                // it, and also before the last capital of a run of capitals that is followed by a
                // lowercase letter. For example, "XMLValue" becomes "XML Value" and "Order2Id"
                // becomes "Order2 Id". A null or empty field name with no caption gives an empty
                // string, never null.
                return string.IsNullOrEmpty(FieldName) ? string.Empty : Regex.Replace(FieldName, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
            }
        }
        /// <summary>
        /// Unbound columns take their values from CustomUnboundData.
        /// </summary>
        public bool IsUnbound { get { return UnboundType != UnboundDataType.Default; } }
        /// <summary>
        /// A column can't be edited when it is read-only itself, its grid is, or the bound property
        /// has no setter.
        /// </summary>
        public bool ActualIsReadOnly {
            // Any one of the three flags makes the column read-only. Clearing IsReadOnly therefore
            // does not make the column editable while the grid or the bound property is still
            // read-only.
            get { return IsReadOnly || IsParentReadOnly || FieldIsReadOnly; }
        }
        /// <summary>
        /// This is worked out again on every read, so a derived override can base it on the current
        /// state.
        /// </summary>
        internal DataGroupInterval ActualGroupInterval { get { return CalculateActualColumnGroupInterval(); } }
        /// <summary>
        /// FieldType, FieldIsReadOnly and IsParentReadOnly are set from outside this class.
        /// FieldType stays null until it is assigned, and GetColumnDataType falls back to object in
        /// that case.
        /// </summary>
        internal Type FieldType { get; set; }
        internal bool FieldIsReadOnly { get; set; }
        internal bool IsParentReadOnly { get; set; }
        /// <summary>
        /// This hides Element.Parent with the grid type. A null parent reads as null, but a parent
        /// of any other element type makes the cast throw InvalidCastException.
        /// </summary>
        internal new DataGridView Parent {
            get { return (DataGridView)base.Parent; }
            set { base.Parent = value; }
        }
        /// <summary>
        /// Set by the native edit view provider so that an editor change asks the grid to redraw
        /// the cell.
        /// </summary>
        internal Action ValueChangedAction { get; set; }

        /// <summary>
        /// Each of these lazily creates its argument object on the first read and returns that same
        /// instance afterwards. A handler that keeps a reference to the arguments will see them
        /// reused on the next event of that kind.
        /// </summary>
        internal CustomSortEventArgs CustomSortEventArgs { get { return customSortEventArgs ??= new CustomSortEventArgs(this); } }
        internal CustomGroupEventArgs CustomGroupEventArgs { get { return customGroupEventArgs ??= new CustomGroupEventArgs(this); } }
        internal CustomUnboundDataEventArgs CustomUnboundDataEventArgs { get { return customUnboundDataEventArgs ??= new CustomUnboundDataEventArgs(this); } }
        internal CustomGroupDisplayTextEventArgs CustomGroupDisplayTextEventArgs { get { return customGroupDisplayTextEventArgs ??= new CustomGroupDisplayTextEventArgs(this); } }
        internal CustomCellDisplayTextEventArgs CustomCellDisplayTextEventArgs { get { return customCellDisplayTextEventArgs ??= new CustomCellDisplayTextEventArgs(this); } }

        /// <summary>
        /// This fires after the ordinary PropertyChanged notification. It fires for properties
        /// declared on GridColumn, for ActualAppearance when the appearance changes, and for any
        /// name a derived class passes to RaiseAfterPropertyChanged.
        /// </summary>
        internal event PropertyChangedEventHandler AfterPropertyChanged;

        /// <summary>
        /// These virtual members are the type-specific defaults read by the AutoFilterCondition,
        /// HorizontalContentAlignment and DisplayFormat getters while those properties are unset or
        /// Default.
        /// </summary>
        protected virtual DataFilterCondition DefaultAutoFilterCondition { get { return DataFilterCondition.Contains; } }
        protected virtual TextAlignment GetDefaultHorizontalContentAlignment() {
            return TextAlignment.Start;
        }
        protected virtual string GetDefaultDisplayText() {
            return null;
        }
        /// <summary>
        /// Without an explicit interval rows are grouped by value.
        /// </summary>
        protected virtual DataGroupInterval CalculateActualColumnGroupInterval() {
            // For example, GroupInterval left at Default groups rows by value, so an override that
            // returns a different interval changes grouping only for columns without an explicit
            // setting.
            if(GroupInterval == DataGroupInterval.Default)
                return DataGroupInterval.Value;
            return GroupInterval;
        }
        /// <summary>
        /// The type of the column's values: the unbound type, or the bound property's type once the
        /// data source is known, else object.
        /// </summary>
        internal Type GetColumnDataType() {
            // An unbound type always wins over the bound field. An Integer unbound column reports
            // int even if FieldType has been set.
            switch(UnboundType) {
                case UnboundDataType.Integer: return typeof(int);
                case UnboundDataType.Decimal: return typeof(decimal);
                case UnboundDataType.DateTime: return typeof(DateTime);
                case UnboundDataType.String: return typeof(string);
                case UnboundDataType.Boolean: return typeof(bool);
                case UnboundDataType.Object: return typeof(object);
            }
            // Default, and any UnboundDataType value not listed above, falls through to the bound
            // field's type.
            return FieldType ?? typeof(object);
        }
        /// <summary>
        /// Sets a property on the grid's behalf, as GroupBy and ClearGrouping do for IsGrouped.
        /// </summary>
        internal void SetValueCore(BindableProperty property, object value) {
            // This goes through the normal SetValue, so the change still reaches OnPropertyChanged
            // and, for a property declared here, AfterPropertyChanged.
            SetValue(property, value);
        }
        protected internal void RaiseAfterPropertyChanged(string propertyName) {
            // It does nothing when no one is subscribed. The event is raised on every call, even
            // if nothing actually changed, which the forced path of ApplyAutoFilterValue relies
            // on.
            AfterPropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            // The base call runs first, so PropertyChanged subscribers are notified before
            // AfterPropertyChanged ones.
            base.OnPropertyChanged(propertyName);
            // The scan reads only the fields of GridColumn itself, taking static values with a
            // null target and keeping only BindableProperty instances. Properties added by derived
            // classes are therefore never in the set.
            ownPropertyNames ??= typeof(GridColumn).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(f => f.GetValue(null)).OfType<BindableProperty>().Select(p => p.PropertyName).ToHashSet();
            if(ownPropertyNames.Contains(propertyName))
                RaiseAfterPropertyChanged(propertyName);
        }

        #region editing
        /// <summary>
        /// Builds the in-place editor of a data row or, for the auto-filter row handle, of the
        /// auto-filter cell. Its events are hooked after setup, so setting it up reports nothing.
        /// </summary>
        internal VisualElement CreateEditor(int rowHandle) {
            // The auto-filter row is recognised only by its special handle. Every other handle is
            // treated as a data row.
            bool isAutoRow = rowHandle == DataGridView.AutoFilterRowHandle;
            // Columns that do not override CreateEditorCore throw NotSupportedException here,
            // before setup or subscription runs.
            VisualElement editor = CreateEditorCore(isAutoRow);
            SetupEditor(editor, isAutoRow);
            SubscribeEditor(editor, isAutoRow);
            return editor;
        }
        protected virtual VisualElement CreateEditorCore(bool isAutoRow) {
            // The editing members that throw here must be overridden together by any column that
            // can be edited. GetEditValue and UpdateEditableViewContent are called on the editor
            // that CreateEditorCore returns.
            throw new NotSupportedException(GetType().Name + " has no in-place editor.");
        }
        protected virtual void SetupEditor(VisualElement editableView, bool isAutoRow) {
        }
        protected virtual void SubscribeEditor(VisualElement editableView, bool isAutoRow) {
        }
        internal virtual object GetEditValue(VisualElement editableView) {
            throw new NotSupportedException(GetType().Name + " has no in-place editor.");
        }
        internal virtual void UpdateEditableViewContent(VisualElement editableView, object value) {
            throw new NotSupportedException(GetType().Name + " has no in-place editor.");
        }
        internal virtual void OnOpenEditableView(VisualElement editableView) {
            // By default, opening an editor only moves focus into it. Overrides can add other
            // opening behaviour.
            editableView.Focus();
        }
        internal void OnValueChanged(object sender, EventArgs e) {
            // If no ValueChangedAction has been set, an editor change is simply ignored here.
            ValueChangedAction?.Invoke();
        }
        /// <summary>
        /// An auto-filter editor filters the grid as the user types or picks a value.
        /// </summary>
        internal void OnEditorValueChanged(VisualElement editor) {
            // Without force, a value equal to the one already applied neither sets the property
            // nor raises AfterPropertyChanged, so repeated events from an unchanged editor do
            // nothing.
            ApplyAutoFilterValue(GetEditValue(editor), false);
        }
        /// <summary>
        /// Empty text clears the column's auto filter. A forced apply filters again even when the
        /// value is the one already applied.
        /// </summary>
        internal void ApplyAutoFilterValue(object value, bool force) {
            // Only an empty string is turned into null; whitespace such as " " stays a real filter
            // value. After this step, "" and null compare as equal.
            if(value is string text && text.Length == 0)
                value = null;
            // object.Equals copes with nulls and compares boxed values by content. A boxed 5
            // equals another boxed 5, so retyping the same number counts as no change.
            if(Equals(AutoFilterValue, value)) {
                // Setting an equal value would raise no property change, so a forced apply raises
                // AfterPropertyChanged directly to make the filter run again.
                if(force)
                    RaiseAfterPropertyChanged(nameof(AutoFilterValue));
                return;
            }
            // A real change goes through the setter. AutoFilterValue is declared here, so
            // OnPropertyChanged passes it on to AfterPropertyChanged.
            AutoFilterValue = value;
        }
        /// <summary>
        /// Each concrete column type implements this to call the visitor for its own type.
        /// </summary>
        internal abstract void Accept(IGridColumnVisitor visitor);
        #endregion

        void IAppearanceOwner.OnAppearanceChanged(bool isThemeChanged) {
            // Theme changes and other appearance changes are reported the same way, because
            // isThemeChanged is not used here.
            RaiseAfterPropertyChanged(nameof(ActualAppearance));
        }
        /// <summary>
        /// A column not yet added to a grid counts as not loaded.
        /// </summary>
        bool IAppearanceOwner.IsLoaded { get { return Parent?.IsLoaded == true; } }
    }
}
