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
		public DataColumnInfo(Type type, bool readOnly) {
			Type = type;
			ReadOnly = readOnly;
		}
		public Type Type { get; }
		public bool ReadOnly { get; }
		public Type GetDataType() => Type;
	}
}
