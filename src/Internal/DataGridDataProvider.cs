namespace DevExpress.Maui.DataGrid.Internal {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Globalization;
	using System.Linq;
	using DevExpress.Data;
	using DevExpress.Data.Filtering;
	using DevExpress.Maui.Core;
	using DevExpress.Maui.Core.Internal;
	/// <summary>
	/// The grid's data engine: binds the items source and builds its filtered, sorted and grouped
	/// view with the summaries. Row handles: a data row's handle is its source index (0, 1, ...);
	/// the group row at position g of the group list has the handle -1 - g (-1, -2, ...), clear of
	/// InvalidRowHandle and AutoFilterRowHandle near int.MinValue. Visible indexes count the shown
	/// rows: the group rows and the data rows of expanded groups.
	/// </summary>
	public class DataGridDataProvider : IDataGridDataProvider {
		class Group {
			public object Value;
			public int Start, Count;
			public bool IsCollapsed;
			public IReadOnlyList<DataSummary> Summaries;
		}
		class SortInfo {
			public GridColumn Column;
			public bool Descending;
			public object[] Values, Keys;
		}
		const int ViewLevel = 1, DataLevel = 2;
		static readonly object NullKey = new object();
		readonly IDataGrid grid;
		readonly List<object> items = new List<object>();
		readonly Dictionary<object, bool> collapsedByGroupValue = new Dictionary<object, bool>();
		object dataSource;
		bool allowLiveDataShaping, autoExpandAllGroups = true, isSettingValue, pendingItemsChanged;
		IList<GridColumn> sortColumns;
		CriteriaOperator filterCriteria;
		GridColumn groupColumn;
		DataGroupInterval groupInterval;
		List<int> rows = new List<int>();
		int[] groupIndexBySource = new int[0];
		readonly List<Group> groups = new List<Group>();
		readonly List<int> visibleHandles = new List<int>();
		readonly Dictionary<int, int> visibleIndexByHandle = new Dictionary<int, int>();
		int updateCount, pendingLevel;

		public DataGridDataProvider(IDataGrid grid) {
			this.grid = grid;
		}
		public bool IsGrouped => groupColumn != null;
		public int GroupRowCount => groups.Count;
		public int VisibleRowCount => visibleHandles.Count;
		/// <summary>
		/// Groups met for the first time start expanded when true; a change applies to every group.
		/// </summary>
		public bool AutoExpandAllGroups {
			get => autoExpandAllGroups;
			set {
				if(autoExpandAllGroups == value)
					return;
				autoExpandAllGroups = value;
				collapsedByGroupValue.Clear();
				groups.ForEach(g => g.IsCollapsed = !value);
				BuildVisibleRows();
				Update(ViewLevel, false);
			}
		}
		#region data source
		public void SetDataSource(object source, bool allowLiveDataShaping) {
			if(dataSource is INotifyCollectionChanged oldCollection)
				oldCollection.CollectionChanged -= OnCollectionChanged;
			dataSource = source;
			this.allowLiveDataShaping = allowLiveDataShaping;
			if(dataSource is INotifyCollectionChanged newCollection)
				newCollection.CollectionChanged += OnCollectionChanged;
			collapsedByGroupValue.Clear();
			LoadItems();
			Update(DataLevel, false);
		}
		/// <summary>
		/// Items are copied so that handles stay valid until the next rebuild, and so that the
		/// items' change notifications can be detached again.
		/// </summary>
		void LoadItems() {
			foreach(var item in items.OfType<INotifyPropertyChanged>())
				item.PropertyChanged -= OnItemPropertyChanged;
			items.Clear();
			if(dataSource is IEnumerable enumerable && !(dataSource is string))
				items.AddRange(enumerable.Cast<object>());
			foreach(var item in items.OfType<INotifyPropertyChanged>())
				item.PropertyChanged += OnItemPropertyChanged;
		}
		void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			LoadItems();
			Update(DataLevel, true);
		}
		/// <summary>
		/// With live data shaping a changed value sorts, filters, groups and summarizes the rows
		/// again; otherwise only the shown texts are refreshed.
		/// </summary>
		void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
			if(isSettingValue)
				return;
			if(allowLiveDataShaping)
				Update(DataLevel, true);
			else
				Update(ViewLevel, false);
		}
		public void RefreshData() {
			LoadItems();
			Update(DataLevel, true);
		}
		public void RefreshRow(int rowHandle) {
			if(IsDataRow(rowHandle))
				Update(DataLevel, true);
		}
		public void UpdateUnboundColumns() => Update(DataLevel, false);
		/// <summary>
		/// The filter every data row is checked against before CustomFilter; null shows all rows.
		/// </summary>
		public void SetFilter(CriteriaOperator criteria) {
			filterCriteria = criteria;
			Update(DataLevel, false);
		}
		#endregion

		#region update
		public void BeginUpdate() => updateCount++;
		public void EndUpdate() {
			if(updateCount > 0 && --updateCount == 0)
				Flush();
		}
		void IDataGridDataProvider.LockLayoutUpdate() => BeginUpdate();
		void IDataGridDataProvider.UnlockLayoutUpdate() => EndUpdate();
		void IDataGridDataProvider.GroupAndSortData(IList<GridColumn> sortColumns) {
			this.sortColumns = sortColumns;
			Update(DataLevel, false);
		}
		/// <summary>
		/// Inside BeginUpdate/EndUpdate the requests are only noted. A rebuild caused by the grid
		/// (sorting, grouping, filter) closes the editor; one caused by the items keeps it when its
		/// row still holds the same item, and the selection follows the selected item.
		/// </summary>
		void Update(int level, bool itemsChanged) {
			pendingLevel = Math.Max(pendingLevel, level);
			pendingItemsChanged |= itemsChanged;
			if(updateCount == 0)
				Flush();
		}
		void Flush() {
			int level = pendingLevel;
			bool itemsChanged = pendingItemsChanged;
			pendingLevel = 0;
			pendingItemsChanged = false;
			if(level == 0)
				return;
			if(level == DataLevel) {
				if(!itemsChanged)
					grid.OnDataControllerCloseEditing();
				Build();
				if(itemsChanged) {
					grid.CloseEditorOnUpdateRows();
					grid.ResetSelection();
				}
			}
			grid.UpdateRowsInNative();
		}
		#endregion

		#region build
		void Build() {
			var newGroupColumn = grid.Columns.FirstOrDefault(c => c.IsGrouped);
			var newInterval = newGroupColumn != null ? newGroupColumn.ActualGroupInterval : DataGroupInterval.Default;
			if(newGroupColumn != groupColumn || newInterval != groupInterval)
				collapsedByGroupValue.Clear();
			groupColumn = newGroupColumn;
			groupInterval = newInterval;
			rows = Enumerable.Range(0, items.Count).Where(Fit).ToList();
			var sorts = GetSortInfos();
			if(sorts.Count > 0)
				rows.Sort((a, b) => CompareRows(sorts, a, b));
			BuildGroups(sorts.FirstOrDefault(s => s.Column == groupColumn));
			BuildVisibleRows();
			CalculateSummaries();
		}
		/// <summary>
		/// A row whose values the filter cannot be evaluated on is hidden before CustomFilter.
		/// </summary>
		bool Fit(int sourceIndex) {
			bool visible;
			try {
				visible = filterCriteria is null || filterCriteria.Fit(name => GetValue(sourceIndex, name));
			} catch(Exception) {
				visible = false;
			}
			return grid.RaiseCustomRowFilter(sourceIndex, items[sourceIndex], visible);
		}
		/// <summary>
		/// The grouped column sorts first (ascending unless it has its own order) by its interval
		/// values, then the sorted columns in the given order.
		/// </summary>
		List<SortInfo> GetSortInfos() {
			var result = new List<SortInfo>();
			var columns = new List<GridColumn>();
			if(groupColumn != null)
				columns.Add(groupColumn);
			if(sortColumns != null)
				columns.AddRange(sortColumns.Where(c => c != groupColumn && grid.Columns.Contains(c)));
			foreach(var column in columns) {
				var info = new SortInfo { Column = column, Descending = column.SortOrder == DataSortOrder.Descending, Values = new object[items.Count] };
				foreach(int row in rows)
					info.Values[row] = GetValue(row, column.FieldName);
				info.Keys = info.Values;
				if(column == groupColumn) {
					info.Keys = new object[items.Count];
					foreach(int row in rows)
						info.Keys[row] = GetGroupKey(info.Values[row]);
				}
				result.Add(info);
			}
			return result;
		}
		int CompareRows(List<SortInfo> sorts, int a, int b) {
			foreach(var s in sorts) {
				int result = grid.RaiseCustomColumnSort(s.Column, a, b, s.Values[a], s.Values[b]) ?? CompareValues(s.Keys[a], s.Keys[b]);
				if(result != 0)
					return s.Descending ? -result : result;
			}
			return a.CompareTo(b);
		}
		/// <summary>
		/// Neighbouring sorted rows with equal interval values form a group, unless CustomGroup
		/// decides otherwise for a row and the group's first row.
		/// </summary>
		void BuildGroups(SortInfo groupSort) {
			groups.Clear();
			groupIndexBySource = Enumerable.Repeat(-1, items.Count).ToArray();
			if(groupSort == null)
				return;
			Group current = null;
			for(int i = 0; i < rows.Count; i++) {
				int row = rows[i];
				if(current != null) {
					int first = rows[current.Start];
					bool same = grid.RaiseCustomColumnGroup(groupColumn, first, row, groupSort.Values[first], groupSort.Values[row])
						?? CompareValues(groupSort.Keys[first], groupSort.Keys[row]) == 0;
					if(!same)
						current = null;
				}
				if(current == null) {
					current = new Group { Value = groupSort.Keys[row], Start = i };
					current.IsCollapsed = collapsedByGroupValue.TryGetValue(current.Value ?? NullKey, out bool collapsed) ? collapsed : !autoExpandAllGroups;
					groups.Add(current);
				}
				current.Count++;
				groupIndexBySource[row] = groups.Count - 1;
			}
		}
		void BuildVisibleRows() {
			visibleHandles.Clear();
			visibleIndexByHandle.Clear();
			if(groupColumn == null)
				visibleHandles.AddRange(rows);
			else {
				for(int g = 0; g < groups.Count; g++) {
					visibleHandles.Add(-1 - g);
					if(!groups[g].IsCollapsed)
						visibleHandles.AddRange(rows.GetRange(groups[g].Start, groups[g].Count));
				}
			}
			for(int i = 0; i < visibleHandles.Count; i++)
				visibleIndexByHandle[visibleHandles[i]] = i;
		}
		/// <summary>
		/// Date and Day drop the time, Month, Quarter and Year give the period's first day.
		/// </summary>
		object GetGroupKey(object value) {
			if(!(value is DateTime date))
				return value;
			switch(groupInterval) {
				case DataGroupInterval.Date:
				case DataGroupInterval.Day:
					return date.Date;
				case DataGroupInterval.Month:
					return new DateTime(date.Year, date.Month, 1);
				case DataGroupInterval.Quarter:
					return new DateTime(date.Year, (date.Month - 1) / 3 * 3 + 1, 1);
				case DataGroupInterval.Year:
					return new DateTime(date.Year, 1, 1);
				default:
					return value;
			}
		}
		#endregion

		#region summaries
		void CalculateSummaries() {
			UpdateTotalSummaries();
			UpdateGroupSummaries();
		}
		public void UpdateTotalSummaries() {
			foreach(GridColumnSummary summary in grid.TotalSummaries)
				summary.GetDataSummary().SummaryValue = Calculate(summary, 0, rows.Count, DataGridView.InvalidRowHandle);
		}
		public void UpdateGroupSummaries() {
			for(int g = 0; g < groups.Count; g++) {
				var group = groups[g];
				group.Summaries = grid.GroupSummaries.Select(s => new DataSummary {
					FieldName = s.FieldName, DisplayFormat = s.DisplayFormat, Type = s.Type, IgnoreNullValues = s.IgnoreNullValues,
					SummaryValue = Calculate(s, group.Start, group.Count, -1 - g)
				}).ToList();
			}
		}
		/// <summary>
		/// Count counts the rows (the non-null values with IgnoreNullValues); Sum and Average add
		/// the numeric values, as double when they are double or float and as decimal otherwise;
		/// Average divides by the count. Min, Max and Average of no values are null.
		/// </summary>
		object Calculate(GridColumnSummary summary, int start, int count, int groupRowHandle) {
			if(summary.Type == DataSummaryType.Custom)
				return CalculateCustom(summary, start, count, groupRowHandle);
			bool hasField = !string.IsNullOrEmpty(summary.FieldName);
			int valueCount = 0;
			object min = null, max = null;
			decimal decimalSum = 0;
			double doubleSum = 0;
			bool isDouble = false;
			for(int i = start; i < start + count; i++) {
				object value = hasField ? GetValue(rows[i], summary.FieldName) : null;
				if(value == null)
					continue;
				valueCount++;
				if(min == null || CompareValues(value, min) < 0)
					min = value;
				if(max == null || CompareValues(value, max) > 0)
					max = value;
				if(value is double || value is float) {
					isDouble = true;
					doubleSum += Convert.ToDouble(value);
				} else if(IsNumeric(value))
					decimalSum += Convert.ToDecimal(value);
			}
			int divider = summary.IgnoreNullValues ? valueCount : count;
			object sum = isDouble ? doubleSum + (double)decimalSum : decimalSum;
			switch(summary.Type) {
				case DataSummaryType.Count:
					return summary.IgnoreNullValues && hasField ? valueCount : count;
				case DataSummaryType.Sum:
					return sum;
				case DataSummaryType.Average:
					if(valueCount == 0 || divider == 0)
						return null;
					return isDouble ? (object)((double)sum / divider) : (decimal)sum / divider;
				case DataSummaryType.Min:
					return min;
				case DataSummaryType.Max:
					return max;
				default:
					return null;
			}
		}
		/// <summary>
		/// CustomSummary gets Start, then Calculate for each row with its value (skipped once the
		/// handler sets TotalValueReady), then Finalize; the result is the TotalValue the handler left.
		/// </summary>
		object CalculateCustom(GridColumnSummary summary, int start, int count, int groupRowHandle) {
			int current = -1;
			var e = new CustomSummaryEventArgs(name => current < 0 ? null : GetValue(current, name)) {
				Item = summary, IsGroupSummary = groupRowHandle != DataGridView.InvalidRowHandle, GroupRowHandle = groupRowHandle,
				RowHandle = DataGridView.InvalidRowHandle, SummaryProcess = CustomSummaryProcess.Start
			};
			grid.RaiseCustomSummary(e);
			e.SummaryProcess = CustomSummaryProcess.Calculate;
			for(int i = start; i < start + count && !e.TotalValueReady; i++) {
				current = rows[i];
				e.RowHandle = current;
				e.Row = items[current];
				e.FieldValue = string.IsNullOrEmpty(summary.FieldName) ? null : GetValue(current, summary.FieldName);
				grid.RaiseCustomSummary(e);
			}
			current = -1;
			e.RowHandle = DataGridView.InvalidRowHandle;
			e.Row = e.FieldValue = null;
			e.SummaryProcess = CustomSummaryProcess.Finalize;
			grid.RaiseCustomSummary(e);
			return e.TotalValue;
		}
		public IReadOnlyList<DataSummary> GetGroupSummaries(int groupRowHandle) => GetGroup(groupRowHandle)?.Summaries ?? Array.Empty<DataSummary>();
		public object GetGroupSummaryValue(int groupRowHandle, int summaryIndex) {
			var summaries = GetGroupSummaries(groupRowHandle);
			return summaryIndex >= 0 && summaryIndex < summaries.Count ? summaries[summaryIndex].SummaryValue : null;
		}
		#endregion

		#region rows
		bool IsDataRow(int rowHandle) => rowHandle >= 0 && rowHandle < items.Count;
		Group GetGroup(int rowHandle) {
			int index = -1 - rowHandle;
			return rowHandle < 0 && index < groups.Count ? groups[index] : null;
		}
		public object GetRow(int rowHandle) => IsDataRow(rowHandle) ? items[rowHandle] : null;
		public object GetRowBySourceIndex(int sourceIndex) => GetRow(sourceIndex);
		public int GetRowHandle(int sourceIndex) => IsDataRow(sourceIndex) ? sourceIndex : DataGridView.InvalidRowHandle;
		public int GetSourceRowIndex(int rowHandle) => IsDataRow(rowHandle) ? rowHandle : -1;
		public int GetRowHandleByVisibleIndex(int visibleIndex) {
			return visibleIndex >= 0 && visibleIndex < visibleHandles.Count ? visibleHandles[visibleIndex] : DataGridView.InvalidRowHandle;
		}
		public int GetVisibleIndexByRowHandle(int rowHandle) => visibleIndexByHandle.TryGetValue(rowHandle, out int index) ? index : -1;
		public int GetParentRowHandle(int rowHandle) {
			if(!IsDataRow(rowHandle) || rowHandle >= groupIndexBySource.Length || groupIndexBySource[rowHandle] < 0)
				return DataGridView.InvalidRowHandle;
			return -1 - groupIndexBySource[rowHandle];
		}
		public int FindRow(object item) => GetRowHandle(items.IndexOf(item));
		public int FindRow(Predicate<object> predicate) => GetRowHandle(items.FindIndex(predicate));
		public int FindRowByValue(string fieldName, object value) {
			for(int i = 0; i < items.Count; i++) {
				if(CompareValues(GetValue(i, fieldName), value) == 0)
					return i;
			}
			return DataGridView.InvalidRowHandle;
		}
		/// <summary>
		/// Removes the item from the source list; a list without change notifications is read
		/// again at once.
		/// </summary>
		public void DeleteRow(int rowHandle) {
			if(!IsDataRow(rowHandle) || !(dataSource is IList list) || list.IsReadOnly || list.IsFixedSize)
				return;
			list.RemoveAt(rowHandle);
			if(!(dataSource is INotifyCollectionChanged))
				RefreshData();
		}
		#endregion

		#region groups
		public bool IsGroupRow(int rowHandle) => GetGroup(rowHandle) != null;
		public bool IsGroupCollapsed(int groupRowHandle) => GetGroup(groupRowHandle)?.IsCollapsed ?? false;
		public int GetChildRowCount(int groupRowHandle) => GetGroup(groupRowHandle)?.Count ?? 0;
		public int GetChildRowHandle(int groupRowHandle, int childIndex) {
			var group = GetGroup(groupRowHandle);
			if(group == null || childIndex < 0 || childIndex >= group.Count)
				return DataGridView.InvalidRowHandle;
			return rows[group.Start + childIndex];
		}
		public object GetGroupRowValue(int groupRowHandle) => GetGroup(groupRowHandle)?.Value;
		public void ExpandGroupRow(int rowHandle) => SetCollapsed(new[] { GetGroup(rowHandle) }, false);
		public void CollapseGroupRow(int rowHandle) => SetCollapsed(new[] { GetGroup(rowHandle) }, true);
		public void ExpandAllGroups() => SetCollapsed(groups, false);
		public void CollapseAllGroups() => SetCollapsed(groups, true);
		/// <summary>
		/// The state is remembered by group value, so a group keeps it when the rows are built again.
		/// </summary>
		void SetCollapsed(IEnumerable<Group> target, bool collapsed) {
			var changed = target.Where(g => g != null && g.IsCollapsed != collapsed).ToList();
			if(changed.Count == 0)
				return;
			foreach(var group in changed) {
				group.IsCollapsed = collapsed;
				collapsedByGroupValue[group.Value ?? NullKey] = collapsed;
			}
			BuildVisibleRows();
			Update(ViewLevel, false);
		}
		/// <summary>
		/// The group row's text: Month and Year intervals use the localized formats, other values
		/// the grouped column's display text.
		/// </summary>
		public string GetGroupDisplayValue(int groupRowHandle, out object coercedGroupValue) {
			var group = GetGroup(groupRowHandle);
			coercedGroupValue = group?.Value;
			if(group == null)
				return null;
			if(group.Value is DateTime date) {
				if(groupInterval == DataGroupInterval.Month)
					return string.Format(CultureInfo.CurrentCulture, GridLocalizer.GetString(GridStringId.GroupIntervalMonthDisplayFormat), date);
				if(groupInterval == DataGroupInterval.Year)
					return string.Format(CultureInfo.CurrentCulture, GridLocalizer.GetString(GridStringId.GroupIntervalYearDisplayFormat), date);
				if(groupInterval == DataGroupInterval.Quarter)
					return string.Format(CultureInfo.CurrentCulture, "Q{0} {1}", (date.Month - 1) / 3 + 1, date.Year);
			}
			return EditorDisplayTextHelper.GetDisplayText(groupColumn, group.Value);
		}
		#endregion

		#region values
		public object GetCellValue(int rowHandle, string fieldName) {
			var group = GetGroup(rowHandle);
			if(group != null)
				return groupColumn != null && groupColumn.FieldName == fieldName ? group.Value : null;
			return IsDataRow(rowHandle) ? GetValue(rowHandle, fieldName) : null;
		}
		/// <summary>
		/// An unbound column's value comes from CustomUnboundData; a bound one from the item's
		/// property path ("A.B").
		/// </summary>
		object GetValue(int sourceIndex, string fieldName) {
			if(string.IsNullOrEmpty(fieldName))
				return null;
			var column = grid.Columns[fieldName];
			if(column == null || !column.IsUnbound)
				return GetPropertyValue(items[sourceIndex], fieldName);
			return grid.RaiseGetCustomUnboundColumnData(fieldName, sourceIndex, null);
		}
		static object GetPropertyValue(object item, string path) {
			foreach(var name in path.Split('.')) {
				if(item == null)
					return null;
				var property = TypeDescriptor.GetProperties(item)[name];
				if(property == null)
					return null;
				item = property.GetValue(item);
			}
			return item;
		}
		/// <summary>
		/// Returns the error text when the value cannot be stored, null on success. Unbound values
		/// go to CustomUnboundData.
		/// </summary>
		public string SetCellValue(int rowHandle, string fieldName, object value) {
			if(!IsDataRow(rowHandle) || string.IsNullOrEmpty(fieldName))
				return null;
			var column = grid.Columns[fieldName];
			if(column != null && column.IsUnbound) {
				grid.RaiseSetCustomUnboundColumnData(fieldName, rowHandle, value);
				Update(DataLevel, true);
				return null;
			}
			var names = fieldName.Split('.');
			object target = names.Length == 1 ? items[rowHandle] : GetPropertyValue(items[rowHandle], string.Join(".", names.Take(names.Length - 1)));
			var property = target == null ? null : TypeDescriptor.GetProperties(target)[names[names.Length - 1]];
			if(property == null || property.IsReadOnly)
				return string.Format(CultureInfo.CurrentCulture, "The {0} field cannot be changed.", fieldName);
			isSettingValue = true;
			try {
				property.SetValue(target, ConvertValue(value, property.PropertyType));
			} catch(Exception e) {
				return (e.InnerException ?? e).Message;
			} finally {
				isSettingValue = false;
			}
			Update(DataLevel, true);
			return null;
		}
		static object ConvertValue(object value, Type type) {
			var underlyingType = Nullable.GetUnderlyingType(type);
			if(value == null || (underlyingType != null && value is string text && text.Length == 0)) {
				if(type.IsValueType && underlyingType == null)
					throw new InvalidCastException(string.Format(CultureInfo.CurrentCulture, "An empty value cannot be converted to {0}.", type.Name));
				return null;
			}
			var targetType = underlyingType ?? type;
			if(targetType.IsInstanceOfType(value))
				return value;
			if(targetType.IsEnum)
				return value is string name ? Enum.Parse(targetType, name) : Enum.ToObject(targetType, value);
			if(targetType == typeof(TimeSpan) && value is DateTime dateTime)
				return dateTime.TimeOfDay;
			if(targetType == typeof(DateTime) && value is TimeSpan timeSpan)
				return DateTime.MinValue.Add(timeSpan);
			return Convert.ChangeType(value, targetType, CultureInfo.CurrentCulture);
		}
		/// <summary>
		/// The type and writability of a bound field, read from the first item or else from the
		/// source's item type; null when it is unknown.
		/// </summary>
		public DataColumnInfo GetDataColumnInfo(string fieldName) {
			if(string.IsNullOrEmpty(fieldName))
				return null;
			var itemType = dataSource?.GetType().GetInterfaces().Append(dataSource.GetType())
				.FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0];
			var properties = items.Count > 0 && items[0] != null ? TypeDescriptor.GetProperties(items[0]) : itemType != null ? TypeDescriptor.GetProperties(itemType) : null;
			PropertyDescriptor property = null;
			foreach(var name in fieldName.Split('.')) {
				property = properties?[name];
				if(property == null)
					return null;
				properties = TypeDescriptor.GetProperties(property.PropertyType);
			}
			return new DataColumnInfo(property.PropertyType, property.IsReadOnly);
		}
		/// <summary>
		/// Nulls come first; numbers of different types compare by value; other values of
		/// different types compare by their text.
		/// </summary>
		static int CompareValues(object x, object y) {
			if(Equals(x, y))
				return 0;
			if(x == null)
				return -1;
			if(y == null)
				return 1;
			if(IsNumeric(x) && IsNumeric(y)) {
				if(x is double || x is float || y is double || y is float)
					return Convert.ToDouble(x).CompareTo(Convert.ToDouble(y));
				return Convert.ToDecimal(x).CompareTo(Convert.ToDecimal(y));
			}
			if(x.GetType() == y.GetType() && x is IComparable comparable)
				return comparable.CompareTo(y);
			return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
		}
		static bool IsNumeric(object value) {
			switch(Type.GetTypeCode(value.GetType())) {
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return !value.GetType().IsEnum;
				default:
					return false;
			}
		}
		#endregion
	}
}
