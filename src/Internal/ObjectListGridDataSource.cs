/*
 * Exposes a non-generic IList as a grid data source. Rows are read through a PropertyAccessorCache
 * shared by every row object it hands out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.XamarinForms.Core.Internal;

namespace DevExpress.XamarinForms.DataGrid.Internal {
    /// <summary>
    /// Serves a non-generic list. Its items may be of any type; new items and columns take the type
    /// of the first item, so an empty list can neither create rows nor generate columns.
    /// </summary>
    public class ObjectListGridDataSource : DataSourceBase, IGridDataSource, IGridColumnsProvider {
        public ObjectListGridDataSource(IList list) : base(list) {
            List = list;
        }
        public IList List { get; }
        public PropertyAccessorCache AccessorCache { get; } = new PropertyAccessorCache();
        public override int RowCount { get { return List == null ? 0 : List.Count; } }
        /// <summary>
        /// Only the first item is examined, so a list whose first item is null has no item type
        /// even if later items are set.
        /// </summary>
        Type ItemType { get { return List != null && List.Count > 0 && List[0] != null ? List[0].GetType() : null; } }

        /// <summary>
        /// Out-of-range handles give null. A passed ObjectRowData is refilled instead of allocating
        /// a new one.
        /// </summary>
        public override IDataSourceRow GetRow(int rowHandle, IDataSourceRow reuseRow) {
            if(List == null) return null;
            if(rowHandle < 0) return null;
            if(rowHandle >= List.Count) return null;
            var rowData = reuseRow as ObjectRowData;
            if(rowData == null) rowData = new ObjectRowData(AccessorCache);
            rowData.FillRow(List[rowHandle], rowHandle);
            return rowData;
        }
        public IDataSourceRow CreateNewRow() {
            return CreateNewRowCore();
        }
        protected virtual IDataSourceRow CreateNewRowCore() {
            if(ItemType == null) return null;
            var rowData = new ObjectRowData(AccessorCache);
            // The item type must have a public parameterless constructor. The row's handle is
            // List.Count, the index the item takes if appended.
            rowData.FillRow(Activator.CreateInstance(ItemType), List.Count);
            return rowData;
        }
        public int AddNewRow(IDataSourceRow rowData) {
            return AddNewRowCore(rowData);
        }
        protected virtual int AddNewRowCore(IDataSourceRow rowData) {
            // Returns the index IList.Add reports for the new item.
            return List.Add(rowData.DataObject);
        }
        protected override object GetItem(int index) { return List[index]; }
        protected override void InsertItem(int index, object item) { List.Insert(index, item); }
        protected override int DeleteRowCore(int rowHandle) {
            List.RemoveAt(rowHandle);
            // Returns the handle that was removed.
            return rowHandle;
        }
        public IList<GridColumn> GenerateColumns() {
            if(ItemType == null) return new List<GridColumn>();
            return new GridColumnAutoGenerator().GenerateColumns(ItemType);
        }
    }
}
