/*
 * Carries a field name to event handlers, which fill in a getter or setter that computes or stores
 * that field's value for a row.
 */
using DevExpress.XamarinForms.Core.Internal;
using System;

namespace DevExpress.XamarinForms.DataGrid.Internal {
	public class CreateUnboundFieldFunctionEventArgs : EventArgs {
		public string FieldName { get; set; }
		public Func<IDataSourceRow, object> Function { get; set; }
		public Action<IDataSourceRow, object> Setter { get; set; }
	}
}
