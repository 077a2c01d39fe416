/*
 * Sorted data source that forwards row creation, row adding and column generation to its
 * underlying source when that source implements IInnerGridDataSource. Otherwise it returns null,
 * or int.MinValue from AddNewRow.
 */
using DevExpress.XamarinForms.Core.Internal;
using System.Collections.Generic;

namespace DevExpress.XamarinForms.DataGrid.Internal {
	public class SortedGridDataSource : SortedDataSource, IInnerGridDataSource {
		IInnerGridDataSource InnerDataSource {
			get { return DataSource as IInnerGridDataSource; }
		}
		public IDataSourceRow CreateNewRow() {
			var dataSource = InnerDataSource;
			if (dataSource == null)
				return null;
			return dataSource.CreateNewRow();
		}
		public int AddNewRow(IDataSourceRow rowData) {
			var dataSource = InnerDataSource;
			if (dataSource == null)
				return int.MinValue;
			return dataSource.AddNewRow(rowData);
		}
		public IList<GridColumn> GenerateColumns() {
			var dataSource = InnerDataSource;
			if (dataSource == null)
				return null;
			return dataSource.GenerateColumns();
		}
	}
}
