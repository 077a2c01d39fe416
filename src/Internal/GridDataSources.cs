/*
 * Provides the grid's data-source classes. GridDataSourceProviderFactory builds a leaf source for
 * a DataTable, a list or an enumerable; enumerable sources copy their items once and refuse to
 * create, add or delete rows by returning null or int.MinValue. The filtered and grouped wrappers
 * and InnerGridDataSource pass new-row and column-generation calls down to the source they wrap.
 * Adding a row takes two steps: CreateNewRow returns a detached row whose handle is the current
 * row count, and AddNewRow appends that row's data object and returns its index.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using DevExpress.XamarinForms.Core.Internal;
using System.ComponentModel;

namespace DevExpress.XamarinForms.DataGrid.Internal {
    public class DataTableGridDataSource : DataTableDataSource, IGridDataSource, IGridColumnsProvider {
        public DataTableGridDataSource(DataTable dataTable) : base(dataTable) { }

        /// <summary>
        /// rowData must wrap a DataRow, such as one from CreateNewRow. The returned index is that
        /// of the appended row: with 5 rows before the call, it returns 5.
        /// </summary>
        public int AddNewRow(IDataSourceRow rowData) {
            DataTable.Rows.Add((DataRow)rowData.DataObject);
            return DataTable.Rows.Count - 1;
        }
        /// <summary>
        /// Returns null for a missing table or for a handle outside 0..RowCount-1. It reuses
        /// reuseRow when that is a DataRowIRowData, so scrolling need not allocate a row per call.
        /// </summary>
        public override IDataSourceRow GetRow(int rowHandle, IDataSourceRow reuseRow) {
            if(DataTable == null) return null;
            if(rowHandle < 0) return null;
            if(rowHandle >= RowCount) return null;
            var rowData = reuseRow as DataRowIRowData;
            if(rowData == null) rowData = new DataRowIRowData();
            FillRow(rowData, rowHandle);
            return rowData;
        }
        public IDataSourceRow CreateNewRow() {
            var rowData = new DataRowIRowData();
            // NewRow gives a row with the table's schema that is not yet in Rows. Its handle is
            // set to Rows.Count, the index it takes once AddNewRow appends it.
            var row = DataTable.NewRow();
            rowData.FillRow(row, DataTable.Rows.Count);
            return rowData;
        }
        /// <summary>
        /// Returns an empty list, not null, when there is no table. Columns whose DataType the
        /// auto-generator cannot map are skipped.
        /// </summary>
        public IList<GridColumn> GenerateColumns() {
            var result = new List<GridColumn>();
            if(DataTable == null) return result;
            DataColumnCollection columns = DataTable.Columns;
            int count = columns.Count;
            for(int i = 0; i < count; i++) {
                var column = TryCreateColumn(columns[i]);
                if(column != null)
                    result.Add(column);
            }
            return result;
        }
        GridColumn TryCreateColumn(DataColumn dataColumn) {
            GridColumn column = GridColumnAutoGenerator.TryCreateColumnByValueType(dataColumn.DataType, dataColumn.ColumnName);
            if(column == null) return null;
            // The DataColumn's Caption and ReadOnly override whatever the generator set.
            column.Caption = dataColumn.Caption;
            column.IsReadOnly = dataColumn.ReadOnly;
            return column;
        }
    }
    public class DataRowIRowData : DataTableRowDataBase, IDataSourceRow {
        public object Item { get { return DataRow; } }
        /// <summary>
        /// Setting the handle refills the same DataRow under the new handle rather than loading a
        /// different row.
        /// </summary>
        int IDataSourceRow.RowHandle { get { return RowHandle; } set { FillRow(DataRow, value); } }
        object IDataSourceRow.DataObject { get { return Item; } }
        public void UpdateRowHandle(int rowHandle) {
            FillRow(DataRow, rowHandle);
        }
    }
    /// <summary>
    /// Stands in when no real source is bound. It cannot create or add rows.
    /// </summary>
    class EmptyGridDataSource : EmptyDataSource, IGridDataSource {
        public IDataSourceRow CreateNewRow() {
            return null;
        }
        public int AddNewRow(IDataSourceRow rowData) {
            return int.MinValue;
        }
    }
    public class FilteredGridDataSource : FilteredDataSource, IInnerGridDataSource {
        /// <summary>
        /// Null when the wrapped source is not an IInnerGridDataSource. The methods then return
        /// null or int.MinValue instead of forwarding.
        /// </summary>
        IInnerGridDataSource InnerDataSource { get { return DataSource as IInnerGridDataSource; } }
        public IDataSourceRow CreateNewRow() {
            var ds = InnerDataSource;
            if(ds == null) return null;
            return ds.CreateNewRow();
        }
        public int AddNewRow(IDataSourceRow rowData) {
            var ds = InnerDataSource;
            if(ds == null) return int.MinValue;
            return ds.AddNewRow(rowData);
        }
        public IList<GridColumn> GenerateColumns() {
            var ds = InnerDataSource;
            if(ds == null) return null;
            return ds.GenerateColumns();
        }
    }
    class GenericEnumerableGridDataSource<T> : GenericListGridDataSource<T> {
        /// <summary>
        /// The sequence is enumerated once into a new List&lt;T&gt;, so the source works on that
        /// snapshot and does not see later changes to the original collection.
        /// </summary>
        static IList<T> ConvertCollection(IEnumerable<T> collection) {
            return new List<T>(collection);
        }
        public GenericEnumerableGridDataSource(IEnumerable<T> collection)
            : base(ConvertCollection(collection)) {
        }
        /// <summary>
        /// These overrides make the copied sequence read-only for new rows and deletions.
        /// </summary>
        protected override IDataSourceRow CreateNewRowCore() {
            return null;
        }
        protected override int AddNewRowCore(IDataSourceRow rowData) {
            return int.MinValue;
        }
        protected override int DeleteRowCore(int rowHandle) {
            return int.MinValue;
        }
    }
    class GenericListGridDataSource<T> : GenericListDataSource<T>, IGridDataSource, IGridColumnsProvider {
        public GenericListGridDataSource(IList<T> list) : base(list) { }

        /// <summary>
        /// Applies the same bounds and reuse rules as the DataTable source, checked against
        /// List.Count.
        /// </summary>
        public override IDataSourceRow GetRow(int rowHandle, IDataSourceRow reuseRow) {
            if(List == null) return null;
            if(rowHandle < 0) return null;
            if(rowHandle >= List.Count) return null;
            var rowData = reuseRow as GenericRowData<T>;
            if(rowData == null) rowData = new GenericRowData<T>(AccessorCache);
            FillRow(rowData, rowHandle);
            return rowData;
        }
        public IDataSourceRow CreateNewRow() {
            return CreateNewRowCore();
        }
        protected virtual IDataSourceRow CreateNewRowCore() {
            if(List == null) return null;
            // Activator.CreateInstance<T> needs a public parameterless constructor on T; otherwise
            // it throws. The new item gets handle List.Count, its future index.
            T item = Activator.CreateInstance<T>();
            GenericRowData<T> rowData = new GenericRowData<T>(AccessorCache);
            rowData.FillRow(item, List.Count);
            return rowData;
        }
        public int AddNewRow(IDataSourceRow rowData) {
            return AddNewRowCore(rowData);
        }
        protected virtual int AddNewRowCore(IDataSourceRow rowData) {
            // DataObject must be a T, and the returned index is the new last position in the list.
            List.Add((T)rowData.DataObject);
            return List.Count - 1;
        }
        public IList<GridColumn> GenerateColumns() {
            // Columns come from T's declared type, not from the items, so an empty list still
            // yields columns.
            var generator = new GridColumnAutoGenerator();
            return generator.GenerateColumns(typeof(T));
        }

    }
    public class GenericRowData<T> : DataSourceObjectRowDataBase, IDataSourceRow {
        public GenericRowData(PropertyAccessorCache cache): base(cache) { }
        public object Item { get { return DataItem; } }
        int IDataSourceRow.RowHandle { get { return RowHandle; } set { FillRow(DataItem, value); } }
        object IDataSourceRow.DataObject { get { return Item; } }
    }
    /// <summary>
    /// Single lazily created factory that picks the concrete grid source for a bound object.
    /// </summary>
    public class GridDataSourceProviderFactory : IDataSourceProviderInstanceFactory<IGridDataSource> {
        static GridDataSourceProviderFactory instance;
        public static GridDataSourceProviderFactory Instance {
            get {
                if(instance == null) {
                    instance = new GridDataSourceProviderFactory();
                }
                return instance;
            }
        }
        readonly DataSourceProviderInternalFactory<IGridDataSource> dataSourceProviderCreator;
        GridDataSourceProviderFactory() {
            // The internal creator is given this instance as its
            // IDataSourceProviderInstanceFactory, whose explicit members below supply the concrete
            // source types.
            dataSourceProviderCreator = new DataSourceProviderInternalFactory<IGridDataSource>(this);
        }
        public IGridDataSource Create(object obj) {
            return dataSourceProviderCreator.Create(obj);
        }
        IGridDataSource IDataSourceProviderInstanceFactory<IGridDataSource>.CreateDataTableSourceProvider(DataTable dataTable) {
            return new DataTableGridDataSource(dataTable);
        }
        IGridDataSource IDataSourceProviderInstanceFactory<IGridDataSource>.CreateObjectListSourceProvider(IList list) {
            return new ObjectListGridDataSource(list);
        }
        /// <summary>
        /// The open generic types are returned, not instances, for closing over an element type.
        /// </summary>
        Type IDataSourceProviderInstanceFactory<IGridDataSource>.GetTypeForGenericListProvider() {
            return typeof(GenericListGridDataSource<>);
        }
        IGridDataSource IDataSourceProviderInstanceFactory<IGridDataSource>.CreateObjectEnumerableSourceProvider(IEnumerable collection) {
            return new ObjectEnumerableGridDataSource(collection);
        }
        Type IDataSourceProviderInstanceFactory<IGridDataSource>.GetTypeForGenericEnumerableProvider() {
            return typeof(GenericEnumerableGridDataSource<>);
        }
    }
    public class GroupedGridDataSource : GroupedDataSource, IInnerGridDataSource {
        IInnerGridDataSource InnerDataSource { get { return DataSource as IInnerGridDataSource; } }
        public IDataSourceRow CreateNewRow() {
            var ds = InnerDataSource;
            if(ds == null) return null;
            return ds.CreateNewRow();
        }
        public int AddNewRow(IDataSourceRow rowData) {
            var ds = InnerDataSource;
            if(ds == null) return int.MinValue;
            return ds.AddNewRow(rowData);
        }
        public IList<GridColumn> GenerateColumns() {
            var ds = InnerDataSource;
            if(ds == null) return null;
            return ds.GenerateColumns();
        }
    }
    public class InnerGridDataSource : InnerDataSource, IInnerGridDataSource {
        public InnerGridDataSource() { }
        public InnerGridDataSource(IGridDataSource dataSource) : base(dataSource) { }
        /// <summary>
        /// Supplies the grid-aware empty source, which answers new-row calls with null and
        /// int.MinValue.
        /// </summary>
        protected override EmptyDataSource CreateEmptyDataSource() {
            return new EmptyGridDataSource();
        }
        IGridDataSource GridDataSource { get { return DataSource as IGridDataSource; } }
        public IDataSourceRow CreateNewRow() {
            return GridDataSource.CreateNewRow();
        }
        public int AddNewRow(IDataSourceRow rowData) {
            // The wrapped source's events are muted while the row is added, so the add is reported
            // through NotifyRowAdded. The finally block resubscribes even if AddNewRow or
            // NotifyRowAdded throws.
            UnsubscribeDataSourceEvents();
            try {
                int newRowHandle = GridDataSource.AddNewRow(rowData);
                return NotifyRowAdded(newRowHandle);
            } finally {
                SubscribeDataSourceEvents();
            }
        }
        public IList<GridColumn> GenerateColumns() {
            // Null when the wrapped source cannot generate columns. The DataTable and generic list
            // sources implement IGridColumnsProvider; GenericEnumerableGridDataSource inherits it.
            IGridColumnsProvider columnsProvider = DataSource as IGridColumnsProvider;
            if(columnsProvider != null)
                return columnsProvider.GenerateColumns();
            return null;
        }
    }
    class ObjectEnumerableGridDataSource : ObjectListGridDataSource {
        /// <summary>
        /// The items are copied once into an ArrayList, so this source also works on a snapshot of
        /// the enumerable.
        /// </summary>
        static IList ConvertCollection(IEnumerable collection) {
            var list = new ArrayList();
            foreach(var item in collection) {
                list.Add(item);
            }
            return list;
        }
        public ObjectEnumerableGridDataSource(IEnumerable collection)
            : base(ConvertCollection(collection)) {
        }
        /// <summary>
        /// New rows, additions and deletions are refused, matching the generic enumerable source.
        /// </summary>
        protected override IDataSourceRow CreateNewRowCore() {
            return null;
        }
        protected override int AddNewRowCore(IDataSourceRow rowData) {
            return int.MinValue;
        }
        protected override int DeleteRowCore(int rowHandle) { return int.MinValue; }
    }
}
