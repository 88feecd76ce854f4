using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid {
    /// <summary>
    /// Lays the columns of a row out as a grid of cells: each column takes the cell its Row and
    /// Column name and spans RowSpan rows and ColumnSpan columns.
    /// </summary>
    public class AdvancedColumnLayout : BindableObject {
        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
    }
}
