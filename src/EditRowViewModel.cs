/*
 * Holds the editing state of one grid row: the edited field values, the errors found by cell
 * validation, and errors supplied from outside. SetValue runs the ValidateCell handlers before it
 * stores a value. The value store's change event then records the field as changed and blanks any
 * outside error for that field. GetError looks at validation errors before outside ones.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.XamarinForms.Core;
using DevExpress.XamarinForms.Core.Internal;

namespace DevExpress.XamarinForms.DataGrid {
    public class EditRowViewModel : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        public IDictionary<string, object> Values { get { return InternalValues; } }
        public CellIndex CellIndex { get; internal set; }

        public DataGridView DataGridView { get; internal set; }
        public object Item { get { return DataSourceRow.DataObject; } }
        internal IDataSourceRow DataSourceRow { get; set; }
        internal bool IsNewRow { get; set; }
        internal List<string> ChangedValues { get; set; }
        Dictionary<string, string> CellErrors { get; set; }
        public IDictionary<string, string> Errors { get; } = new Dictionary<string, string>();
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ObservableDictionary<string, bool> ColumnReadOnly { get; } = new ObservableDictionary<string, bool>();
        internal ObservableDictionary<string, object> InternalValues { get; } = new ObservableDictionary<string, object>();

        public EditRowViewModel(DataGridView dataGridView) {
            CellErrors = new Dictionary<string, string>();
            InternalValues.ValueChanged += OnValueChanged;
            this.DataGridView = dataGridView;
            ChangedValues = new List<string>();
        }
        /// <summary>
        /// Runs on every write to InternalValues, including writes made through Values. A key is
        /// listed in ChangedValues only once. An outside error is set to an empty string rather
        /// than removed, so HasErrors stops counting it.
        /// </summary>
        void OnValueChanged(object sender, ObservableDictionary<string, object>.ObservableDictionaryEventHandlerArgs e) {
            if(!ChangedValues.Contains(e.Key))
                ChangedValues.Add(e.Key);
            if(Errors.ContainsKey(e.Key))
                Errors[e.Key] = string.Empty;
        }


        public event DataGridValidationEventHandler ValidateCell;
        /// <summary>
        /// Returns null when no handler is attached, which SetValue treats as no error. oldValue
        /// stays null if the field has no stored value yet. DataSourceRow must already be set,
        /// because both Item and RowHandle read from it.
        /// </summary>
        internal string RaiseValidateCell(object value, string fieldName) {
            if(ValidateCell == null)
                return null;
            object oldValue = null;
            Values.TryGetValue(fieldName, out oldValue);
            DataGridValidationEventArgs args = new DataGridValidationEventArgs(value, oldValue, Item, fieldName, DataSourceRow.RowHandle);
            ValidateCell(this, args);
            return args.ErrorContent;
        }
        public string GetDisplayText(object value, string fieldName) {
            return DataGridView.GetDisplayText(value, CellIndex.RowHandle, fieldName);
        }
        public void Raise() {
            if(PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
        }
        public string SetValue(string fieldName, object value) {
            // Validation runs before the assignment so that the handler still sees the previous
            // value as oldValue.
            string error = RaiseValidateCell(value, fieldName);
            Values[fieldName] = value;
            if(string.IsNullOrEmpty(error)) {
                if(CellErrors.ContainsKey(fieldName))
                    CellErrors.Remove(fieldName);
            } else {
                // The value is stored even when it fails validation. The error stays in CellErrors
                // until a later SetValue for that field passes.
                CellErrors[fieldName] = error;
            }
            return error;
        }
        /// <summary>
        /// If both stores hold an entry for "Price", the validation error is the one returned.
        /// </summary>
        public string GetError(string fieldName) {
            string errorText;
            if(CellErrors.TryGetValue(fieldName, out errorText))
                return errorText;
            if(Errors.TryGetValue(fieldName, out errorText))
                return errorText;
            return null;
        }
        internal bool HasErrors() {
            return Errors.Any(i => !string.IsNullOrEmpty(i.Value));
        }
        /// <summary>
        /// CellErrors holds only non-empty messages, so any entry means a failing cell.
        /// </summary>
        internal bool HasCellErrors() {
            return CellErrors.Count > 0;
        }
    }
}
