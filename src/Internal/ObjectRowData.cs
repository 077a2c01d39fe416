/*
 * Row adapter over a single object that reads fields through accessors from a shared cache;
 * setting RowHandle through the interface refills the row for the same item under the new handle.
 */
using System.ComponentModel;
using DevExpress.XamarinForms.Core.Internal;

namespace DevExpress.XamarinForms.DataGrid.Internal {
	public class ObjectRowData : DataSourceObjectRowDataBase, IDataSourceRow {
		public object Item { get { return DataItem; } }
		int IDataSourceRow.RowHandle {
			get { return RowHandle; }
			set {
				FillRow(DataItem, value);
			}
		}
		object IDataSourceRow.DataObject { get { return Item; } }
		public ObjectRowData(PropertyAccessorCache cache) : base(cache) { }
	}
}
