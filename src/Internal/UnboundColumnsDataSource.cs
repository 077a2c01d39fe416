/*
 * Decorates a grid data source with unbound columns, whose values come from functions supplied on
 * demand through the CreateUnboundFieldFunction and CreateUnboundFieldSetter events rather than
 * from the data items. UpdateUnboundFields registers the unbound field names from the column
 * collection, and GetRow then wraps each inner row in a GridRowData, which routes reads and writes
 * of those names back here. Row, group and selection state stay in the inner source, whose
 * collection events are re-raised with this object as sender. A value cache keyed by field name
 * and row handle is filled and consulted only while sortTransactionCount is positive, and is
 * cleared on row or group changes.
 */
using DevExpress.XamarinForms.Core;
using DevExpress.XamarinForms.Core.Internal;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace DevExpress.XamarinForms.DataGrid.Internal {
	public class UnboundColumnsDataSource : IGridDataSource, IGridColumnsProvider {
		IGridDataSource dataSource;
		/// <summary>
		/// Maps each unbound field name to its getter; a null entry means the getter has not been
		/// requested yet and will be created on first lookup.
		/// </summary>
		readonly Dictionary<string, Func<IDataSourceRow, object>> unboundFields = new Dictionary<string, Func<IDataSourceRow, object>>();
		readonly Dictionary<string, Action<IDataSourceRow, object>> unboundFieldsSetters = new Dictionary<string, Action<IDataSourceRow, object>>();
		/// <summary>
		/// Fallback getter stored when no handler supplies one, so the creation event is raised
		/// only once per field; it yields null for every row.
		/// </summary>
		private static readonly Func<IDataSourceRow, object> undefined = row => null;
		/// <summary>
		/// Fallback setter that ignores the value; it is stored in the same way as undefined.
		/// </summary>
		private static readonly Action<IDataSourceRow, object> undefinedSetter = (row, value) => { };
		NotifyCollectionChangedEventHandler onRowCollectionChanged;
		DataCollectionChangedEventHandler onBeforeRowCollectionChanged;
		DataCollectionChangedEventHandler onAfterRowCollectionChanged;
		NotifyCollectionChangedEventHandler onGroupCollectionChanged;
		/// <summary>
		/// Maps field name to row handle to computed value; SaveCachedValue writes it under a lock
		/// on this dictionary.
		/// </summary>
		Dictionary<string, Dictionary<int, object>> valuesCache = new Dictionary<string, Dictionary<int, object>>();
		int sortTransactionCount;
		public UnboundColumnsDataSource(IGridDataSource dataSource) {
			this.DataSource = dataSource;
		}
		Dictionary<string, Func<IDataSourceRow, object>> UnboundFields { get { return unboundFields; } }
		Dictionary<string, Action<IDataSourceRow, object>> UnboundFieldsSetters { get { return unboundFieldsSetters; } }
		bool HasUnboundColumns { get { return UnboundFields.Count > 0; } }
		public IGridDataSource DataSource {
			get { return dataSource; }
			// A null source is replaced by an empty one, so dataSource is never null once the
			// constructor has run. Handlers are removed from the old source before it is replaced.
			// The selected row is carried over: on a swap it comes from the old source, and on the
			// first assignment, when there is no old source, it is the new source's own selection.
			set {
				if (value == null)
					value = new EmptyGridDataSource();
				if (dataSource == value)
					return;
				UnsubscribeDataSourceEvents();
				int selectedRow = dataSource != null ? SelectedRow : value.SelectedRow;
				dataSource = value;
				this.dataSource.SelectedRow = selectedRow;
				SubscribeDataSourceEvents();
				ResetValuesCache();
			}
		}
		public bool SupportsSorting { get { return this.dataSource.SupportsSorting; } }
		public bool SupportsGrouping { get { return this.dataSource.SupportsGrouping; } }
		public bool SupportsFiltering { get { return this.dataSource.SupportsFiltering; } }
		public int RowCount { get { return this.dataSource.RowCount; } }
		public int SelectedRow {
			get {
				return dataSource.SelectedRow;
			}
			set {
				dataSource.SelectedRow = value;
			}
		}
		public Type ActualDataSourceType { get { return DataSource != null ? this.DataSource.ActualDataSourceType : this.GetType(); } }
		/// <summary>
		/// Re-registers unbound fields from scratch with null placeholders, dropping any functions
		/// created earlier, so the next lookup raises the creation events again. Dictionary.Add
		/// throws if two unbound columns share a FieldName.
		/// </summary>
		public void UpdateUnboundFields(GridColumnCollection columns) {
			UnboundFields.Clear();
			UnboundFieldsSetters.Clear();
			foreach (GridColumn column in columns) {
				if(column.IsUnbound) {
					UnboundFields.Add(column.FieldName, null);
					UnboundFieldsSetters.Add(column.FieldName, null);
				}
			}
			ResetValuesCache();
		}
		public IList<GridColumn> GenerateColumns() {
			return (dataSource as IGridColumnsProvider)?.GenerateColumns();
		}
		/// <summary>
		/// Wraps the inner source's new row so unbound fields can be set on it before AddNewRow is
		/// called; null means the inner source cannot create rows.
		/// </summary>
		public IDataSourceRow CreateNewRow() {
			var row = dataSource.CreateNewRow();
			if (row == null)
				return null;
			return new GridRowData(this) { InnerRowData = row };
		}
		/// <summary>
		/// A wrapped row is unwrapped so the inner source receives the row object it created
		/// itself.
		/// </summary>
		public int AddNewRow(IDataSourceRow rowData) {
			ResetValuesCache();
			var gridRowData = rowData as GridRowData;
			if (gridRowData == null)
				return dataSource.AddNewRow(rowData);
			return dataSource.AddNewRow(gridRowData.InnerRowData);
		}
		public int DeleteRow(int rowHandle) {
			if (dataSource != null) {
				ResetValuesCache();
				return dataSource.DeleteRow(rowHandle);
			}
			return Int32.MinValue;
		}
		public void MoveRow(int sourceRowIndex, int targetRowIndex, Action modifyAction) {
			dataSource?.MoveRow(sourceRowIndex, targetRowIndex, modifyAction);
		}
		/// <summary>
		/// Without unbound columns, inner rows are returned unwrapped, so callers then receive no
		/// GridRowData. Otherwise the wrapper passed in is reused along with its inner row: a loop
		/// over 1000 handles that feeds back each returned row allocates one wrapper. A reuseRow of
		/// another type gets a fresh wrapper and no inner row to reuse.
		/// </summary>
		public IDataSourceRow GetRow(int rowHandle, IDataSourceRow reuseRow) {
			if (!HasUnboundColumns)
				return dataSource.GetRow(rowHandle, reuseRow);
			var gridRowData = reuseRow as GridRowData;
			if (gridRowData == null)
				gridRowData = new GridRowData(this);
			gridRowData.InnerRowData = dataSource.GetRow(rowHandle, gridRowData.InnerRowData);
			if (gridRowData.InnerRowData == null)
				return null;
			return gridRowData;
		}
		void SubscribeDataSourceEvents() {
			if (DataSource != null) {
				DataSource.BeforeRowCollectionChanged += OnDataSourceBeforeRowCollectionChanged;
				DataSource.RowCollectionChanged += OnDataSourceRowCollectionChanged;
				DataSource.AfterRowCollectionChanged += OnDataSourceAfterRowCollectionChanged;
				dataSource.GroupCollectionChanged += OnDataSourceGroupCollectionChanged;
			}
		}
		void UnsubscribeDataSourceEvents() {
			if (DataSource != null) {
				DataSource.BeforeRowCollectionChanged -= OnDataSourceBeforeRowCollectionChanged;
				DataSource.RowCollectionChanged -= OnDataSourceRowCollectionChanged;
				DataSource.AfterRowCollectionChanged -= OnDataSourceAfterRowCollectionChanged;
				dataSource.GroupCollectionChanged -= OnDataSourceGroupCollectionChanged;
			}
		}
		/// <summary>
		/// Cached values are keyed by row handle, so they are dropped before listeners hear of the
		/// change and read rows again.
		/// </summary>
		void OnDataSourceRowCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			ResetValuesCache();
			RaiseRowCollectionChanged(CustomNotifyCollectionChangedEventArgs.Create(e));
		}
		void OnDataSourceBeforeRowCollectionChanged(object sender, DataCollectionChangedEventArgs e) {
			RaiseBeforeRowCollectionChanged(e);
		}
		void OnDataSourceAfterRowCollectionChanged(object sender, DataCollectionChangedEventArgs e) {
			RaiseAfterRowCollectionChanged(e);
		}
		void OnDataSourceGroupCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			ResetValuesCache();
			RaiseGroupCollectionChanged(CustomNotifyCollectionChangedEventArgs.Create(e));
		}
		/// <summary>
		/// Subscribers attach to this object rather than to the inner source, so events reach them
		/// with this object as sender.
		/// </summary>
		event NotifyCollectionChangedEventHandler IDataSource.RowCollectionChanged {
			add { onRowCollectionChanged += value; }
			remove { onRowCollectionChanged -= value; }
		}
		protected virtual void RaiseRowCollectionChanged(CustomNotifyCollectionChangedEventArgs e) {
			if (onRowCollectionChanged != null)
				onRowCollectionChanged(this, e);
		}
		event DataCollectionChangedEventHandler IDataSource.BeforeRowCollectionChanged {
			add { onBeforeRowCollectionChanged += value; }
			remove { onBeforeRowCollectionChanged -= value; }
		}
		protected virtual void RaiseBeforeRowCollectionChanged(DataCollectionChangedEventArgs e) {
			if (onBeforeRowCollectionChanged != null)
				onBeforeRowCollectionChanged(this, e);
		}
		event DataCollectionChangedEventHandler IDataSource.AfterRowCollectionChanged {
			add { onAfterRowCollectionChanged += value; }
			remove { onAfterRowCollectionChanged -= value; }
		}
		protected virtual void RaiseAfterRowCollectionChanged(DataCollectionChangedEventArgs e) {
			if (onAfterRowCollectionChanged != null)
				onAfterRowCollectionChanged(this, e);
		}
		event NotifyCollectionChangedEventHandler IDataSource.GroupCollectionChanged {
			add { onGroupCollectionChanged += value; }
			remove { onGroupCollectionChanged -= value; }
		}
		protected virtual void RaiseGroupCollectionChanged(CustomNotifyCollectionChangedEventArgs e) {
			if (onGroupCollectionChanged != null)
				onGroupCollectionChanged(this, e);
		}
		/// <summary>
		/// Forwarded straight to the inner source without touching the values cache.
		/// </summary>
		void IDataSource.RaiseRowChanged(DataCollectionChangedEventArgs e) {
			this.DataSource.RaiseRowChanged(e);
		}
		IDataSourceRow IDataSourceProvider.GetRow(int rowHandle, IDataSourceRow reuseRow) {
			return GetRow(rowHandle, reuseRow);
		}
		IGroupInfo IDataSource.GetGroup(int groupHandle) {
			if ((this.DataSource != null) && (this.DataSource.SupportsGrouping))
				return this.DataSource.GetGroup(groupHandle);
			return null;
		}
		int IDataSource.GroupCount {
			get {
				if ((this.DataSource != null) && (this.DataSource.SupportsGrouping))
					return this.DataSource.GroupCount;
				return 0;
			}
		}
		/// <summary>
		/// Returns null when fieldName is not an unbound field, and callers treat it as bound. On
		/// the first lookup of a registered field, the creation event is raised, and its result (or
		/// the undefined fallback) replaces the null placeholder. Later lookups return the same
		/// delegate without raising the event.
		/// </summary>
		public Func<IDataSourceRow, object> TryGetUnboundField(string fieldName) {
			if (unboundFields.TryGetValue(fieldName, out var function)) {
				if(function == null) {
					function = RaiseCreateUnboundFieldFunction(fieldName);
					unboundFields[fieldName] = function;
				}
				return function;
			}
			return null;
		}
		/// <summary>
		/// Follows the same lazy pattern as TryGetUnboundField, using the setter dictionary and the
		/// setter event.
		/// </summary>
		public Action<IDataSourceRow, object> TryGetUnboundFieldSetter(string fieldName) {
			if (unboundFieldsSetters.TryGetValue(fieldName, out var function)) {
				if (function == null) {
					function = RaiseCreateUnboundFieldSetter(fieldName);
					unboundFieldsSetters[fieldName] = function;
				}
				return function;
			}
			return null;
		}
		public event CreateUnboundFieldFunctionEventHandler CreateUnboundFieldFunction;
		public event CreateUnboundFieldFunctionEventHandler CreateUnboundFieldSetter;
		/// <summary>
		/// A handler must set e.Function; leaving it null, or having no handler at all, yields the
		/// undefined getter.
		/// </summary>
		Func<IDataSourceRow, object> RaiseCreateUnboundFieldFunction(string fieldName) {
			if (CreateUnboundFieldFunction != null) {
				var e = new CreateUnboundFieldFunctionEventArgs();
				e.FieldName = fieldName;
				CreateUnboundFieldFunction(this, e);
				if (e.Function == null)
					return undefined;
				return e.Function;
			}			
			return undefined;
		}
		Action<IDataSourceRow, object> RaiseCreateUnboundFieldSetter(string fieldName) {
			if (CreateUnboundFieldSetter != null) {
				var e = new CreateUnboundFieldFunctionEventArgs();
				e.FieldName = fieldName;
				CreateUnboundFieldSetter(this, e);
				if (e.Setter == null)
					return undefinedSetter;
				return e.Setter;
			}
			return undefinedSetter;
		}
		/// <summary>
		/// Returns true for every registered unbound field, even when its function yields null, and
		/// false for other names so callers fall back to the inner row. When called from
		/// GridRowData, the function receives the inner row, not the wrapper.
		/// </summary>
		public bool TryGetUnboundFieldValue(IDataSourceRow rowData, string fieldName, out object value) {
			if (TryGetCachedValue(rowData, fieldName, out value))
				return true;
			var func = TryGetUnboundField(fieldName);
			if (func != null) {
				value = func(rowData);
				if (sortTransactionCount > 0)
					SaveCachedValue(rowData, fieldName, value);
				return true;
			}
			value = null;
			return false;
		}
		/// <summary>
		/// Reports a miss whenever sortTransactionCount is zero or less, so in that state the
		/// function is evaluated on every read.
		/// </summary>
		bool TryGetCachedValue(IDataSourceRow rowData, string fieldName, out object value) {
			if (sortTransactionCount <= 0) {
				value = null;
				return false;
			}
			if (!valuesCache.TryGetValue(fieldName, out var cachedValues)) {
				value = null;
				return false;
			}
			return cachedValues.TryGetValue(rowData.RowHandle, out value);
		}
		void SaveCachedValue(IDataSourceRow rowData, string fieldName, object value) {
			if (sortTransactionCount <= 0)
				return;
			lock (valuesCache) {
				if (!valuesCache.TryGetValue(fieldName, out var cachedValues)) {
					cachedValues = new Dictionary<int, object>();
					valuesCache.Add(fieldName, cachedValues);
				}
				cachedValues[rowData.RowHandle] = value;
			}
		}
		/// <summary>
		/// Clears only while sortTransactionCount is positive, which is also the only state in
		/// which entries are saved.
		/// </summary>
		void ResetValuesCache() {
			if (sortTransactionCount <= 0)
				return;
			valuesCache.Clear();
		}
		public void BeginSort() {
		}
		public void EndSort() {
		}
		/// <summary>
		/// Fills values[i] with the field's value for rowHandles[i], so values must be at least as
		/// long as rowHandles. Unbound fields are evaluated directly by their function, bypassing
		/// the cache.
		/// </summary>
		public void PopulateColumnValues<T>(int[] rowHandles, string fieldName, T[] values, IFieldValueVisitor fieldValueVisitor) {
			var unboundField = this.TryGetUnboundField(fieldName);
			if (unboundField != null) {
				PopulateUnboundColumnValues<T>(unboundField, rowHandles, values);
				return;
			}
			PopulateBoundColumnValues<T>(rowHandles, fieldName, values, fieldValueVisitor);
		}
		/// <summary>
		/// One row object is reused across the loop through GetRow.
		/// </summary>
		void PopulateUnboundColumnValues<T>(Func<IDataSourceRow, object> unboundField, int[] rowHandles, T[] values) {
			IDataSourceRow row = null;
			int length = rowHandles.Length;
			for (int i = 0; i < length; i++) {
				row = this.GetRow(rowHandles[i], row);
				values[i] = (T)unboundField(row);
			}
		}
		void PopulateBoundColumnValues<T>(int[] rowHandles, string fieldName, T[] values, IFieldValueVisitor fieldValueVisitor) {
			IDataSourceRow row = null;
			int length = rowHandles.Length;
			// In DisplayText sort mode the visitor's formatted value is collected instead of the
			// raw value. The cast through object lets it be stored into T[], and succeeds only
			// when T matches its runtime type.
			if ((fieldValueVisitor != null) && (fieldValueVisitor.ActualSortMode == Data.ColumnSortMode.DisplayText)) {
				for (int i = 0; i < length; i++) {
					row = this.GetRow(rowHandles[i], row);
					values[i] = (T)(object)fieldValueVisitor.GetFormattedFieldValue(row);
				}
				return;
			}			
			for (int i = 0; i < length; i++) {
				row = this.GetRow(rowHandles[i], row);
				values[i] = row.GetFieldValueGeneric<T>(fieldName);
			}
		}
	}
}
