/*
 * Carries data for three grid events: the validation of a cell, the validation of an edit form,
 * and the exchange of an unbound column's value. The constructors fix every input as read-only.
 * Handlers answer only through the settable or mutable members: ErrorContent for a cell, the
 * Errors dictionary for an edit form, and Value for unbound data.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.XamarinForms.DataGrid {
    public class DataGridValidationEventArgs : EventArgs {
        public DataGridValidationEventArgs(object value, object oldValue, object item, string fieldName, int rowHandle) {
            Value = value;
            OldValue = oldValue;
            Item = item;
            FieldName = fieldName;
            RowHandle = rowHandle;
        }
        public object Value { get; }
        public object OldValue { get; }
        public object Item { get; }
        public string FieldName { get; }
        public int RowHandle { get; }
        public string ErrorContent { get; set; }
    }
    public delegate void DataGridValidationEventHandler(object sender, DataGridValidationEventArgs e);

    public class EditFormValidationEventArgs : EventArgs {
        public EditFormValidationEventArgs(IReadOnlyDictionary<string, object> values, object source) {
            Values = values;
            Source = source;
        }
        public IReadOnlyDictionary<string, object> Values { get; }
        public object Source { get; }
        /// <summary>
        /// Created empty with each instance, so handlers can add entries without a null check; the
        /// class itself never reads them.
        /// </summary>
        public IDictionary<string, string> Errors { get; } = new Dictionary<string, string>();
    }
    public delegate void EditFormValidationEventHandler(object sender, EditFormValidationEventArgs e);

    /// <summary>
    /// Asks for (IsGetData) or hands over the value of an unbound column's cell.
    /// </summary>
    public class UnboundColumnDataEventArgs : EventArgs {
        public UnboundColumnDataEventArgs(string fieldName, object item, bool isGetData, object value) {
            FieldName = fieldName;
            Item = item;
            IsGetData = isGetData;
            Value = value;
        }
        public string FieldName { get; }
        public object Item { get; }
        public bool IsGetData { get; }
        /// <summary>
        /// Starts as the constructor's value and is the only member a handler can change.
        /// </summary>
        public object Value { get; set; }
    }
}
