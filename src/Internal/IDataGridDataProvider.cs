namespace DevExpress.Maui.DataGrid.Internal {
	using System;
	using System.Collections.Generic;
	/// <summary>
	/// What the sorting managers need from the data engine.
	/// </summary>
	public interface IDataGridDataProvider {
		DataColumnInfo GetDataColumnInfo(string fieldName);
		void GroupAndSortData(IList<GridColumn> sortColumns);
		void LockLayoutUpdate();
		void UnlockLayoutUpdate();
	}
	/// <summary>
	/// Type and writability of a bound field of the data items.
	/// </summary>
	public class DataColumnInfo {
		readonly Type type;
		public DataColumnInfo(Type type, bool readOnly) {
			this.type = type;
			ReadOnly = readOnly;
		}
		public bool ReadOnly { get; }
		public Type GetDataType() => type;
	}
}
