/*
 * Supplies Android cells for a template column as DXGridViewContainer views built through
 * ViewProviderBase, reusing free views from the cache. Negative row indexes use the filter
 * template, which falls back to the display template.
 */
using Android.Content;
using Android.Views;
using DevExpress.Android.Grid.Models.Appearance;
using DevExpress.Android.Grid.Models.Columns;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid.Android.Internal {
    public class TemplateViewProvider : ViewProviderBase, IViewProvider {

        readonly TemplateColumn gridColumn;

        DataTemplate ViewTemplate { get { return gridColumn.DisplayTemplate; } }
        DataTemplate FilterTemplate { get { return gridColumn.FilterDisplayTemplate ?? gridColumn.DisplayTemplate; } }

        public TemplateViewProvider(Context context, DataGridView gridView, TemplateColumn gridColumn) : base(context, gridView) {
            this.gridColumn = gridColumn;
        }
        /// <summary>
        /// If selection yields no template, GetContainer falls back to the base DefaultTemplate
        /// label.
        /// </summary>
        public global::Android.Views.View RequestView(Context context, int rowIndex) {
            return GetContainer(GetActualTemplate(rowIndex), GetBindingContext(rowIndex, gridColumn.FieldName, null));
        }
        public void UpdateContent(global::Android.Views.View view, IDataProvider dataProvider, string fieldName, int rowIndex) {
            // The cell value's text becomes the binding context when the template selects nothing;
            // the view must be a DXGridViewContainer, which is what RequestView returns.
            UpdateContentCore((DXGridViewContainer)view, GetActualTemplate(rowIndex), GetBindingContext(rowIndex, fieldName, null), (bindingContext) => ((CellData)bindingContext).Value?.ToString(), rowIndex);
        }
        /// <summary>
        /// Appearance requests are ignored for templated cells.
        /// </summary>
        public void UpdateAppearance(global::Android.Views.View view, GridColumnModel gridColumnModel, AppearanceBase customAppearance, int rowIndex) {
        }

        DataTemplate GetActualTemplate(int rowIndex) {
            if (rowIndex < 0) return FilterTemplate;
            return ViewTemplate;
        }
    }
}
