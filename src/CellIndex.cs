/*
 * Identifies a grid cell by row handle and field name, giving it value equality over those two
 * alone; the internal ColumnIndex, set to -1 on construction, is ignored by equality and hashing.
 */
namespace DevExpress.Maui.DataGrid
{
	public struct CellIndex
	{
		private readonly int rowHandle;
		private readonly string fieldName;

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public CellIndex(int rowHandle, string fieldName)
		{
			this.fieldName = fieldName;
			this.rowHandle = rowHandle;
			ColumnIndex = -1;
		}

		public static CellIndex InvalidIndex
		{
			// A new instance is built on each read, and any index with row handle int.MinValue and
			// an empty field name compares equal to it.
			get { return new CellIndex(int.MinValue, string.Empty); }
		}

		public int RowHandle
		{
			get { return rowHandle; }
		}

		public string FieldName
		{
			get { return fieldName; }
		}

		public bool IsValid
		{
			get { return this != InvalidIndex; }
		}

		public override bool Equals(object obj)
		{
			if (obj != null && obj.GetType() == GetType())
			{
				CellIndex other = (CellIndex)obj;
				return other.rowHandle == rowHandle && other.fieldName == fieldName;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// A null field name contributes 0, so the hash is then just the row handle.
			return rowHandle ^ (fieldName == null ? 0 : fieldName.GetHashCode());
		}

		public static bool operator ==(CellIndex a, CellIndex b)
		{
			return a.rowHandle == b.rowHandle && a.fieldName == b.fieldName;
		}

		public static bool operator !=(CellIndex a, CellIndex b)
		{
			return !(a == b);
		}

		internal int ColumnIndex { get; set; }
	}
}
