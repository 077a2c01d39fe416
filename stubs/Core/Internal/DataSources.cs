// Stand-in for the vendor's bound data sources (DevExpress.XamarinForms.Core.Internal): lists,
// DataTables and the factory that picks one for an items source. Row handles here are source
// indices.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;

namespace DevExpress.XamarinForms.Core.Internal {
    /// <summary>
    /// Raises RowCollectionChanged for a source that notifies (INotifyCollectionChanged) and for the
    /// deletes and moves made through it.
    /// </summary>
    public abstract class DataSourceBase : IDataSource {
        readonly object source;
        bool isChanging;
        protected DataSourceBase(object source) {
            this.source = source;
            if(source is INotifyCollectionChanged notifier)
                notifier.CollectionChanged += OnSourceCollectionChanged;
        }
        public abstract int RowCount { get; }
        public abstract IDataSourceRow GetRow(int rowHandle, IDataSourceRow reuseRow);
        protected virtual object GetItem(int index) { return null; }
        protected virtual void InsertItem(int index, object item) { }
        protected virtual int DeleteRowCore(int rowHandle) { return int.MinValue; }
        public bool SupportsSorting { get { return true; } }
        public bool SupportsGrouping { get { return true; } }
        public bool SupportsFiltering { get { return true; } }
        public int SelectedRow { get; set; }
        public Type ActualDataSourceType { get { return source != null ? source.GetType() : GetType(); } }
        public event NotifyCollectionChangedEventHandler RowCollectionChanged;
        public event DataCollectionChangedEventHandler BeforeRowCollectionChanged;
        public event DataCollectionChangedEventHandler AfterRowCollectionChanged;
        public event NotifyCollectionChangedEventHandler GroupCollectionChanged;
        void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if(!isChanging)
                RowCollectionChanged?.Invoke(this, e);
        }
        public int DeleteRow(int rowHandle) {
            int result = Change(NotifyCollectionChangedAction.Remove, rowHandle, () => DeleteRowCore(rowHandle));
            return result;
        }
        /// <summary>
        /// A source that refuses to delete refuses to move too.
        /// </summary>
        public void MoveRow(int sourceRowIndex, int targetRowIndex, Action modifyAction) {
            Change(NotifyCollectionChangedAction.Reset, sourceRowIndex, () => {
                object item = GetItem(sourceRowIndex);
                if(DeleteRowCore(sourceRowIndex) == int.MinValue) return int.MinValue;
                InsertItem(targetRowIndex, item);
                modifyAction?.Invoke();
                return targetRowIndex;
            });
        }
        int Change(NotifyCollectionChangedAction action, int rowHandle, Func<int> change) {
            var args = new DataCollectionChangedEventArgs(action, rowHandle);
            BeforeRowCollectionChanged?.Invoke(this, args);
            isChanging = true;
            int result;
            try {
                result = change();
            } finally {
                isChanging = false;
            }
            if(result != int.MinValue) {
                RowCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                AfterRowCollectionChanged?.Invoke(this, args);
            }
            return result;
        }
        public void RaiseRowChanged(DataCollectionChangedEventArgs e) {
            RowCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        public IGroupInfo GetGroup(int groupHandle) { return null; }
        public int GroupCount { get { return 0; } }
        public void BeginSort() { }
        public void EndSort() { }
        public void PopulateColumnValues<T>(int[] rowHandles, string fieldName, T[] values, IFieldValueVisitor fieldValueVisitor) {
            IDataSourceRow row = null;
            for(int i = 0; i < rowHandles.Length; i++) {
                row = GetRow(rowHandles[i], row);
                values[i] = fieldValueVisitor != null && fieldValueVisitor.ActualSortMode == Data.ColumnSortMode.DisplayText
                    ? (T)(object)fieldValueVisitor.GetFormattedFieldValue(row) : row.GetFieldValueGeneric<T>(fieldName);
            }
        }
    }

    public class EmptyDataSource : DataSourceBase {
        public EmptyDataSource() : base(null) { }
        public override int RowCount { get { return 0; } }
        public override IDataSourceRow GetRow(int rowHandle, IDataSourceRow reuseRow) { return null; }
    }

    public abstract class GenericListDataSource<T> : DataSourceBase {
        protected GenericListDataSource(IList<T> list) : base(list) {
            List = list;
        }
        public IList<T> List { get; }
        public PropertyAccessorCache AccessorCache { get; } = new PropertyAccessorCache();
        public override int RowCount { get { return List == null ? 0 : List.Count; } }
        protected void FillRow(DataSourceObjectRowDataBase rowData, int rowHandle) {
            rowData.FillRow(List[rowHandle], rowHandle);
        }
        protected override object GetItem(int index) { return List[index]; }
        protected override void InsertItem(int index, object item) { List.Insert(index, (T)item); }
        protected override int DeleteRowCore(int rowHandle) {
            List.RemoveAt(rowHandle);
            return rowHandle;
        }
    }

    public abstract class DataTableDataSource : DataSourceBase {
        protected DataTableDataSource(DataTable dataTable) : base(dataTable) {
            DataTable = dataTable;
        }
        public DataTable DataTable { get; }
        public override int RowCount { get { return DataTable == null ? 0 : DataTable.Rows.Count; } }
        protected void FillRow(DataTableRowDataBase rowData, int rowHandle) {
            rowData.FillRow(DataTable.Rows[rowHandle], rowHandle);
        }
        protected override object GetItem(int index) { return DataTable.Rows[index].ItemArray; }
        protected override void InsertItem(int index, object item) {
            DataRow row = DataTable.NewRow();
            row.ItemArray = (object[])item;
            DataTable.Rows.InsertAt(row, index);
        }
        protected override int DeleteRowCore(int rowHandle) {
            DataTable.Rows.RemoveAt(rowHandle);
            return rowHandle;
        }
    }

    /// <summary>
    /// Picks the provider by the most specific kind the object is: DataTable, IList&lt;T&gt;, IList,
    /// IEnumerable&lt;T&gt;, IEnumerable. Null and other objects give null.
    /// </summary>
    public class DataSourceProviderInternalFactory<T> where T : class {
        readonly IDataSourceProviderInstanceFactory<T> factory;
        public DataSourceProviderInternalFactory(IDataSourceProviderInstanceFactory<T> factory) {
            this.factory = factory;
        }
        public T Create(object obj) {
            if(obj is DataTable dataTable)
                return factory.CreateDataTableSourceProvider(dataTable);
            Type itemType = GetItemType(obj, typeof(IList<>));
            if(itemType != null)
                return CreateGeneric(factory.GetTypeForGenericListProvider(), itemType, obj);
            if(obj is IList list)
                return factory.CreateObjectListSourceProvider(list);
            itemType = GetItemType(obj, typeof(IEnumerable<>));
            if(itemType != null)
                return CreateGeneric(factory.GetTypeForGenericEnumerableProvider(), itemType, obj);
            if(obj is IEnumerable collection)
                return factory.CreateObjectEnumerableSourceProvider(collection);
            return null;
        }
        static Type GetItemType(object obj, Type genericInterface) {
            Type type = obj?.GetType().GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == genericInterface);
            return type?.GetGenericArguments()[0];
        }
        static T CreateGeneric(Type providerType, Type itemType, object obj) {
            return (T)Activator.CreateInstance(providerType.MakeGenericType(itemType), obj);
        }
    }
}
