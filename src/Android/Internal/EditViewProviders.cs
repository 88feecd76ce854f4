/*
 * Supplies the Android grid with views and appearance for cells: drag previews, in-cell editors
 * and per-cell styling driven by the grid's custom-appearance event. Editor providers follow one
 * call order: GetEditableView creates an editor and stores it in a field, and later calls such as
 * Open, UpdateContent and SubmitEditValue act on that stored editor. So those calls only work
 * after a view has been created. Submitting writes the edited value back through a cell data
 * provider. The auto-filter row is handled apart: its value goes to the column's auto-filter
 * instead of the data source.
 */
using System;
using System.Linq.Expressions;
using Android.Content;
using Android.Graphics;
using Android.Views;
using DevExpress.Android.Grid;
using DevExpress.Android.Grid.Models.Appearance;
using DevExpress.Android.Grid.Models.Columns;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Native;
using DevExpress.Maui.Core.Android.Internal;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;

namespace DevExpress.Maui.DataGrid.Android.Internal {
    using AppearanceBase = global::DevExpress.Android.Grid.Models.Appearance.AppearanceBase;
    /// <summary>
    /// Builds the view shown while a row is dragged, using the grid's row drag preview template
    /// selector.
    /// </summary>
    public class DragPreviewTemplateProvider : ViewProviderBase, IDragPreviewTemplateProvider {
        public DragPreviewTemplateProvider(Context context, DataGridView dataGridView)
            : base(context, dataGridView) {
        }

        /// <summary>
        /// rowIndex is a visible index. It is mapped to a row handle, and then to the row's data
        /// object, which both picks the template and binds the templated view.
        /// </summary>
        public View GetDragPreview(Context context, int rowIndex) {
            var template = dataGridView.RowDragPreviewTemplate.SelectTemplate(dataGridView.GetRowData(dataGridView.GetRowHandleByVisibleIndex(rowIndex)), dataGridView);
            // When the selector yields no template, no preview view is produced.
            if(template == null) return null;
            return GetTemplatedView(template, dataGridView.GetRowData(dataGridView.GetRowHandleByVisibleIndex(rowIndex)));
        }
    }
    /// <summary>
    /// Routes every editor call to one of two providers: the template provider when the column has
    /// an edit template for that row, otherwise the default provider. The choice is made again on
    /// every call, not stored.
    /// </summary>
    public class ComplexEditViewProvider : Java.Lang.Object, IEditViewProvider {
        readonly Context context;
        readonly TemplateColumn templateColumn;
        readonly IEditViewProvider templateEditViewProvider;
        readonly IEditViewProvider defaultEditViewProvider;
        
        
        public ComplexEditViewProvider(Context context, TemplateColumn column, IEditViewProvider templateEditViewProvider, IEditViewProvider defaultEditViewProvider) {
            this.context = context;
            templateColumn = column;
            this.templateEditViewProvider = templateEditViewProvider;
            this.defaultEditViewProvider = defaultEditViewProvider;
        }
        /// <summary>
        /// Always true here, whatever the chosen provider reports.
        /// </summary>
        public bool IsPaddingInEditor { get { return true; } }
        
        public View GetEditableView(Context context, int rowIndex) {
            return GetActualViewProvider(rowIndex).GetEditableView(context, rowIndex);
        }
        
        public void Open(bool isTapInCell, int rowIndex) {
            GetActualViewProvider(rowIndex).Open(isTapInCell, rowIndex);
        }

        public void SetRequestUpdateRunnable(Java.Lang.IRunnable requestUpdateRunnable, int rowIndex) {
            GetActualViewProvider(rowIndex).SetRequestUpdateRunnable(requestUpdateRunnable, rowIndex);
        }

        public string SubmitEditValue(View editableView, int rowIndex) {
            return GetActualViewProvider(rowIndex).SubmitEditValue(editableView, rowIndex);
        }

        public void UpdateAppearance(AppearanceBase appearance, int rowIndex) {
            GetActualViewProvider(rowIndex).UpdateAppearance(appearance, rowIndex);
        }

        public void UpdateAppearance(int rowIndex) {
            GetActualViewProvider(rowIndex).UpdateAppearance(rowIndex);
        }

        public void UpdateContent(int rowIndex) {
            GetActualViewProvider(rowIndex).UpdateContent(rowIndex);
        }

        /// <summary>
        /// Asks the column for an edit template for this row. A non-null result picks the
        /// template-based provider.
        /// </summary>
        IEditViewProvider GetActualViewProvider(int rowIndex) {
            return templateColumn.GetEditTemplate(rowIndex) != null ? templateEditViewProvider : defaultEditViewProvider;
        }
    }
    /// <summary>
    /// Turns the result of the grid's custom cell appearance event for one column into a native
    /// appearance object.
    /// </summary>
    public class CustomAppearanceProvider : Java.Lang.Object, ICustomAppearanceProvider {
        readonly DataGridView grid;
        readonly GridColumn gridColumn;

        public CustomAppearanceProvider(DataGridView grid, GridColumn gridColumn) {
            this.grid = grid;
            this.gridColumn = gridColumn;
        }

        public AppearanceBase GetCustomAppearance(int rowIndex) {
            var customAppearanceArgs = grid.RaiseCustomCellAppearance(rowIndex, gridColumn);
            // A null event result produces no appearance object at all.
            if(customAppearanceArgs == null) return null;
            var appearance = new AppearanceBase();
            // The typeface is built from the event's font family, size and attributes, then
            // converted to a native typeface in the grid's context.
            var typeface = Microsoft.Maui.Controls.FontExtensions.WithAttributes(Microsoft.Maui.Font.OfSize(customAppearanceArgs.FontFamily, customAppearanceArgs.FontSize), customAppearanceArgs.FontAttributes).ConvertToTypeface(grid);
            appearance.Typeface = typeface;
            appearance.TextSize = (float)customAppearanceArgs.FontSize;
            // MAUI colors are converted to native values and cast to int, the packed form the
            // appearance fields hold.
            appearance.TextColor = (int)customAppearanceArgs.FontColor.DXToNative();
            appearance.BackgroundColor = (int)customAppearanceArgs.BackgroundColor.DXToNative();
            // Each decoration flag is tested separately, so a value with both Underline and
            // Strikethrough sets both fields.
            appearance.TextIsUnderlined = customAppearanceArgs.TextDecorations.HasFlag(Microsoft.Maui.TextDecorations.Underline);
            appearance.TextIsStrikethrough = customAppearanceArgs.TextDecorations.HasFlag(Microsoft.Maui.TextDecorations.Strikethrough);
            return appearance;
        }
    }

    /// <summary>
    /// Edits a cell through the column's edit template, bound to a CellData context built for the
    /// row and field.
    /// </summary>
    public class TemplateEditViewProvider : ViewProviderBase, IEditViewProvider {
        /// <summary>
        /// Matched against rowIndex to detect the auto-filter row.
        /// </summary>
        const int AutoFilterRowHandle = DataGridView.AutoFilterRowHandle;
        protected readonly ICellDataProvider dataProvider;
        readonly TemplateColumn gridColumn;
        protected Java.Lang.IRunnable requestUpdateRunnable;
        /// <summary>
        /// The editor from the most recent GetEditableView call. Open passes it to the column, so
        /// Open must come after view creation.
        /// </summary>
        Microsoft.Maui.Controls.VisualElement element;
        public bool IsPaddingInEditor { get { return true; } }

        public TemplateEditViewProvider(Context context, DataGridView gridView, ICellDataProvider dataProvider, TemplateColumn column) : base(context, gridView) {
            this.gridColumn = column;
            this.dataProvider = dataProvider;
        }
        public View GetEditableView(Context context, int rowIndex) {
            var bindingContext = GetBindingContext(rowIndex, gridColumn.FieldName, null);
            var editElement = gridColumn.CreateTemplatedEditor(rowIndex, bindingContext);
            var container = new DXGridViewContainer(this.context, editElement, null);
            element = editElement;
            // On the auto-filter row, each change of the bound Value is applied to the filter at
            // once, passing false. SubmitEditValue later applies the final value with true.
            if(rowIndex == AutoFilterRowHandle) {
                bindingContext.PropertyChanged += (s, e) => {
                    if(e.PropertyName != nameof(CellData.Value))
                        return;
                    gridColumn.ApplyAutoFilterValue(bindingContext.Value, false);
                };
            }
            return container;
        }
        /// <summary>
        /// Returns null when nothing was written, and the data provider's result otherwise.
        /// </summary>
        public string SubmitEditValue(View view, int rowIndex) {
            var data = ((DXGridViewContainer)view).Element.BindingContext as CellData;
            // A container whose binding context is not CellData, or whose value did not change, is
            // submitted as a no-op.
            if(data?.IsValueChanged != true) return null;
            // Auto-filter edits go to the column's filter and never reach the data provider.
            if(rowIndex == AutoFilterRowHandle) {
                gridColumn.ApplyAutoFilterValue(data.Value, true);
                return null;
            }
            return dataProvider.SetValue(gridColumn.FieldName, rowIndex, data.Value);
        }
        /// <summary>
        /// These members are empty: template editors get no update callback, appearance or content
        /// refresh from the grid.
        /// </summary>
        public void SetRequestUpdateRunnable(Java.Lang.IRunnable runnable, int rowIndex) {
        }

        public void UpdateAppearance(AppearanceBase appearance, int rowIndex) {
        }

        public void UpdateAppearance(int rowIndex) {
        }

        public void UpdateContent(int rowIndex) {
        }

        /// <summary>
        /// The tap flag and row are ignored; the column is only told which editor was opened.
        /// </summary>
        public void Open(bool tapInCell, int rowIndex) {
            gridColumn.OnOpenEditableView(element);
        }
    }
    /// <summary>
    /// Edits a cell with the editor the column itself creates, such as a check editor. The
    /// auto-filter row keeps its editor separate from data rows.
    /// </summary>
    public class XamarinEditViewProvider : ViewProviderBase, IEditViewProvider {
        const int AutoFilterRowHandle = DataGridView.AutoFilterRowHandle;
        GridColumn gridColumn;
        /// <summary>
        /// Two fields, so an auto-filter editor and a data-row editor can exist at once without
        /// overwriting each other.
        /// </summary>
        Microsoft.Maui.Controls.VisualElement editor, autoFilterEditor;

        ICellDataProvider cellDataProvider;

        public XamarinEditViewProvider(Context context, DataGridView dataGridView, GridColumn gridColumn, ICellDataProvider cellDataProvider)
        : base(context, dataGridView) {
            this.gridColumn = gridColumn;
            this.cellDataProvider = cellDataProvider;
        }

        /// <summary>
        /// Padding inside the editor is reported only for text-based columns.
        /// </summary>
        public bool IsPaddingInEditor { get { return gridColumn is TextColumnBase; } }
        /// <summary>
        /// Setting the editor's parent to the grid places it in the MAUI element tree before it is
        /// wrapped in a native container.
        /// </summary>
        public View GetEditableView(Context context, int rowIndex) {
            var rowHandle = dataGridView.GetRowHandleByVisibleIndex(rowIndex);
            var editor = gridColumn.CreateEditor(rowHandle);
            editor.Parent = dataGridView;
            // The row handle, not the visible index, decides which field stores the new editor.
            if(rowHandle == AutoFilterRowHandle) {
                autoFilterEditor = editor;
            } else {
                this.editor = editor;
            }
            return new DXGridViewContainer(this.context, editor, null);
        }
        /// <summary>
        /// When the editor opens because of a tap on a check editor, the tap also flips its value.
        /// </summary>
        public void Open(bool isTapInCell, int rowIndex) {
            var editor = GetActualEditor(rowIndex);
            gridColumn.OnOpenEditableView(editor);
            if(isTapInCell) {
                var checkEdit = editor as DevExpress.Maui.Editors.CheckEdit;
                if(checkEdit != null) {
                    // With indeterminate input allowed, the value cycles false → true → null →
                    // false. Otherwise true becomes false, and false or null becomes true.
                    if(checkEdit.AllowIndeterminateInput) {
                        if(checkEdit.IsChecked == true) checkEdit.IsChecked = null;
                        else if(checkEdit.IsChecked == false) checkEdit.IsChecked = true;
                        else checkEdit.IsChecked = false;
                    }
                    else checkEdit.IsChecked = checkEdit.IsChecked != true;
                }
            }
        }
        /// <summary>
        /// Replaces the column's ValueChangedAction, so only the latest runnable is kept. A null
        /// runnable makes the action do nothing.
        /// </summary>
        public void SetRequestUpdateRunnable(Java.Lang.IRunnable requestUpdateRunnable, int rowIndex) {
            gridColumn.ValueChangedAction = () => { requestUpdateRunnable?.Run(); };
        }

        /// <summary>
        /// The editableView argument is unused; the value is read from the stored editor that
        /// matches the row.
        /// </summary>
        public string SubmitEditValue(View editableView, int rowIndex) {
            var value = gridColumn.GetEditValue(GetActualEditor(rowIndex));
            return cellDataProvider.SetValue(gridColumn.FieldName, rowIndex, value);
        }

        public void UpdateAppearance(AppearanceBase appearance, int rowIndex) {
        }

        public void UpdateAppearance(int rowIndex) {
        }

        /// <summary>
        /// Reloads the editor's shown value. The auto-filter row uses the column's current filter
        /// value, and other rows use the cell value read from the data provider.
        /// </summary>
        public void UpdateContent(int rowIndex) {
            if(dataGridView.GetRowHandleByVisibleIndex(rowIndex) == AutoFilterRowHandle) {
                var value = gridColumn.AutoFilterValue;
                gridColumn.UpdateEditableViewContent(autoFilterEditor, value);
                return;
            }
            var cellValue = cellDataProvider.GetValue(gridColumn.FieldName, rowIndex);
            gridColumn.UpdateEditableViewContent(editor, cellValue);
        }

        /// <summary>
        /// Compares rowIndex itself, not a converted row handle, with the auto-filter handle.
        /// </summary>
        Microsoft.Maui.Controls.VisualElement GetActualEditor(int rowIndex) {
            return rowIndex != AutoFilterRowHandle ? editor : autoFilterEditor;
        }
    }
}
