/*
 * Wraps a row from the inner data source so that unbound field names are served by functions held
 * in an UnboundColumnsDataSource, while all other names fall through to the wrapped row. Each read
 * first asks the owning source for an unbound value, and each write first looks for an unbound
 * setter. InnerRowData must be assigned before any member other than the constructor is used,
 * because Item, RowHandle and the field methods all dereference it.
 */
using DevExpress.XamarinForms.Core;
using DevExpress.XamarinForms.Core.Internal;
using System;

namespace DevExpress.XamarinForms.DataGrid.Internal {
	public class GridRowData : IDataSourceRow {
		readonly UnboundColumnsDataSource dataSource;
		public IDataSourceRow InnerRowData { get; set; }
		public object Item { get { return InnerRowData.DataObject; } }
		public int RowHandle {
			get { return InnerRowData.RowHandle; }
			set { InnerRowData.RowHandle = value; }
		}
		object IDataSourceRow.DataObject { get { return Item; } }
		public GridRowData(UnboundColumnsDataSource dataSource) {
			this.dataSource = dataSource;
		}
		/// <summary>
		/// Returns null on success, or a validation message built from the thrown exception. A
		/// registered unbound field always goes through its setter, which does nothing when no
		/// handler supplied one.
		/// </summary>
		public string SetFieldValue(string fieldName, object value) {
			try {
				var setter = dataSource.TryGetUnboundFieldSetter(fieldName);
				if(setter != null) {
					setter(InnerRowData, value);
				}
				else {
					InnerRowData.SetFieldValue(fieldName, value);
				}
			}
			catch (Exception ex) {
				return ExceptionValidationMessageHelper.GetMessage(ex);
			}
			return null;
		}
		public object GetFieldValue(string fieldName) {
			object value;
			if (dataSource.TryGetUnboundFieldValue(InnerRowData, fieldName, out value))
				return value;
			return InnerRowData.GetFieldValue(fieldName);
		}
		/// <summary>
		/// Answers true for any registered unbound field, and evaluates that field's function to do
		/// so.
		/// </summary>
		public bool CanGetFieldValue(string fieldName) {
			object value;
			if (dataSource.TryGetUnboundFieldValue(InnerRowData, fieldName, out value))
				return true;
			return InnerRowData.CanGetFieldValue(fieldName);
		}
		public T GetFieldValueGeneric<T>(string fieldName) {
			object value;
			if (dataSource.TryGetUnboundFieldValue(InnerRowData, fieldName, out value))
				return (T)value;
			return InnerRowData.GetFieldValueGeneric<T>(fieldName);
		}
	}
}
