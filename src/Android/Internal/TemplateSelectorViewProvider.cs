/*
 * Supplies Android cells for a template column whose template, or the template a selector picks,
 * can be missing for a row. Each cell is a ViewContainer whose child is either a templated
 * DXGridViewContainer or a view from the wrapped native provider. UpdateContent swaps one child
 * for the other as rows are rebound and returns templated views to the free-view cache. An
 * appearance passed to UpdateAppearance is only stored, and it reaches the native child on that
 * row's next UpdateContent.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using DevExpress.Android.Grid.Models.Appearance;
using DevExpress.Android.Grid.Models.Columns;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui.Controls;


namespace DevExpress.Maui.DataGrid.Android.Internal {
    public class TemplateSelectorViewProvider : ViewProviderBase, IViewProvider {

        /// <summary>
        /// Fallback provider that creates and fills the cell whenever template selection yields
        /// null.
        /// </summary>
        readonly IViewProvider nativeViewProvider;

        DataTemplate ViewTemplate { get { return gridColumn.DisplayTemplate; } }
        /// <summary>
        /// Used for negative row indexes; a null FilterDisplayTemplate falls back to
        /// DisplayTemplate.
        /// </summary>
        DataTemplate FilterViewTemplate { get { return gridColumn.FilterDisplayTemplate ?? gridColumn.DisplayTemplate; } }

        readonly TemplateColumn gridColumn;
        /// <summary>
        /// Per-row custom appearance, overwritten by each UpdateAppearance; a row with no entry
        /// reads as null in UpdateContent.
        /// </summary>
        readonly Dictionary<int, AppearanceBase> customAppearanceCache = new Dictionary<int, AppearanceBase>();
        GridColumnModel gridColumnModel;

        public TemplateSelectorViewProvider(Context context, DataGridView gridView, DevExpress.Maui.DataGrid.Internal.ICellDataProvider dataProvider, TemplateColumn gridColumn, IViewProvider nativeViewProvider) : base(context, gridView) {
            this.gridColumn = gridColumn;
            this.nativeViewProvider = nativeViewProvider;
        }
        /// <summary>
        /// The wrapper lets UpdateContent replace the child in place, so the grid keeps the same
        /// cell view when a row switches between templated and native content.
        /// </summary>
        public global::Android.Views.View RequestView(Context context, int rowIndex) {
            return new ViewContainer(context) {
                Child = GetContainer(context, GetActualTemplate(rowIndex), rowIndex)
            };
        }
        /// <summary>
        /// The native view is requested without the real row index; its content is filled later
        /// through nativeViewProvider.UpdateContent.
        /// </summary>
        global::Android.Views.View GetNativeView() {
            return nativeViewProvider.RequestView(context, int.MinValue);
        }
        protected global::Android.Views.View GetContainer(Context context, DataTemplate dataTemplate, int rowIndex) {
            object bindingContext = GetBindingContext(rowIndex, gridColumn.FieldName, null);
            // A null result means no template applies to this cell, so the native view is used
            // instead.
            DataTemplate selectedTemplate = dataTemplate.SelectTemplate(bindingContext, this.dataGridView);
            if(selectedTemplate == null) {
                return GetNativeView();
            }
            return GetTemplatedView(selectedTemplate, bindingContext);
        }
        public void UpdateContent(global::Android.Views.View view, DevExpress.Android.Grid.Providers.IDataProvider dataProvider, string fieldName, int rowIndex) {
            DataTemplate template = GetActualTemplate(rowIndex);

            object bindingContext = GetBindingContext(rowIndex, gridColumn.FieldName, null);

            var viewContainer = (ViewContainer)view;
            DataTemplate selectedTemplate = template.SelectTemplate(bindingContext, this.dataGridView);
            if (selectedTemplate != null) {
                // A cell that last showed the native view gets a templated container in its place.
                if (!(viewContainer.Child is DXGridViewContainer))
                    viewContainer.Child = GetTemplatedView(selectedTemplate, bindingContext);
                // Passes template rather than selectedTemplate, so UpdateContentCore can recycle
                // and re-fetch the container when the column's template is a selector; a null
                // selection there shows the value's text.
                UpdateContentCore((DXGridViewContainer)viewContainer.Child, template, GetBindingContext(rowIndex, gridColumn.FieldName, null), (bindingContext) => ((CellData)bindingContext).Value?.ToString(), rowIndex);
                return;
            }
            // Switching to native: the templated container goes back to the free-view cache before
            // the native view replaces it.
            if (viewContainer.Child is DXGridViewContainer) {
                RecycleViewCore(viewContainer.Child);
                viewContainer.Child = GetNativeView();
            }
            // Appearance is applied before content, using the column model stored by the last
            // UpdateAppearance.
            nativeViewProvider.UpdateAppearance(viewContainer.Child, gridColumnModel, customAppearanceCache.GetValueOrDefault(rowIndex), rowIndex);
            nativeViewProvider.UpdateContent(viewContainer.Child, dataProvider, fieldName, rowIndex);
        }

        /// <summary>
        /// Only records values for the native fallback. A null custom appearance replaces the row's
        /// earlier entry, so the row goes back to the column's appearance.
        /// </summary>
        public void UpdateAppearance(global::Android.Views.View view, GridColumnModel gridColumnModel, AppearanceBase customAppearance, int rowIndex) {
            customAppearanceCache[rowIndex] = customAppearance;
            this.gridColumnModel = gridColumnModel;
        }

        DataTemplate GetActualTemplate(int rowIndex) {
            if (rowIndex < 0) return FilterViewTemplate;
            return ViewTemplate;
        }
    }
}
