/*
 * Defines a grid column that cannot be sorted, auto-filtered, grouped or edited. Its content is
 * centered horizontally by default, and it passes itself to column visitors.
 */
using DevExpress.Maui.Core;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
namespace DevExpress.Maui.DataGrid {
    public class ImageColumn : GridColumn {
        public ImageColumn() {
            AllowSort = false;
            AllowAutoFilter = false;
            AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            IsReadOnly = true;
        }
        protected override DataFilterCondition DefaultAutoFilterCondition {
            get {
                // Value filter mode compares the whole cell with Equals, and every other mode
                // falls back to Contains.
                if (FilterMode != DataFilterMode.Value)
                    return DataFilterCondition.Contains;
                else
                    return DataFilterCondition.Equals;
            }
        }
        protected override TextAlignment GetDefaultHorizontalContentAlignment() {
            return TextAlignment.Center;
        }
        internal override void Accept(IGridColumnVisitor visitor) {
            visitor.Visit(this);
        }
    }
}
