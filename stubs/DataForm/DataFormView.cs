// Stand-in for the vendor's data form (DevExpress.XamarinForms.DataForm): it holds an item per
// field of DataObject, validates and commits their values. The native drawing of the form is not
// rebuilt; a changed item value stands for the user's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using DevExpress.XamarinForms.Core.Internal;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataForm {
    public enum CommitMode {
        LostFocus,
        Manually
    }
    public interface IPickerSourceProvider {
        IEnumerable GetSource(string propertyName);
    }

    public class DataFormPropertyValidationEventArgs : EventArgs {
        public DataFormPropertyValidationEventArgs(string propertyName, object newValue) {
            PropertyName = propertyName;
            NewValue = newValue;
        }
        public string PropertyName { get; }
        public object NewValue { get; }
        public string ErrorText { get; set; }
        public bool HasError { get; set; }
    }
    public class DataFormValidationEventArgs : EventArgs {
        public DataFormValidationEventArgs(IReadOnlyDictionary<string, object> newValues) {
            NewValues = newValues;
        }
        public IReadOnlyDictionary<string, object> NewValues { get; }
        public bool HasErrors { get; set; }
        public IDictionary<string, string> Errors { get; } = new Dictionary<string, string>();
    }

    public class DataFormView : View {
        object dataObject;
        bool isLoading;
        public DataFormView() {
            Items.CollectionChanged += OnItemsChanged;
        }
        public object DataObject {
            get { return dataObject; }
            set {
                dataObject = value;
                foreach(DataFormItem item in Items)
                    LoadValue(item);
            }
        }
        /// <summary>
        /// In this stub IsAutoGenerationEnabled is only stored, and no items are ever made from it.
        /// In DevExpress's DataFormView, setting it makes the form build an item for each property
        /// of DataObject.
        /// </summary>
        public bool IsAutoGenerationEnabled { get; set; }
        public IPickerSourceProvider PickerSourceProvider { get; set; }
        public CommitMode ValidationMode { get; set; }
        public ObservableCollection<DataFormItem> Items { get; } = new ObservableCollection<DataFormItem>();
        public event EventHandler<DataFormPropertyValidationEventArgs> ValidateProperty;
        public event EventHandler<DataFormValidationEventArgs> ValidateForm;

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) {
            foreach(DataFormItem item in e.NewItems ?? new DataFormItem[0]) {
                item.Owner = this;
                LoadValue(item);
            }
        }
        void LoadValue(DataFormItem item) {
            isLoading = true;
            try {
                item.EditorValue = ReadField(item.FieldName);
            } finally {
                isLoading = false;
            }
        }
        object ReadField(string fieldName) {
            if(dataObject is DataRow row)
                return row.Table.Columns.Contains(fieldName) && row[fieldName] != DBNull.Value ? row[fieldName] : null;
            return dataObject?.GetType().GetProperty(fieldName ?? string.Empty)?.GetValue(dataObject);
        }
        /// <summary>
        /// The value in the field's type, as the row wrappers hand it on; a failed conversion throws.
        /// </summary>
        object ConvertToField(string fieldName, object value) {
            Type type = dataObject is DataRow row ? row.Table.Columns[fieldName]?.DataType : dataObject?.GetType().GetProperty(fieldName ?? string.Empty)?.PropertyType;
            return type == null ? value : PropertyAccessorCache.ConvertValue(value, type);
        }
        void WriteField(string fieldName, object value) {
            value = ConvertToField(fieldName, value);
            if(dataObject is DataRow row)
                row[fieldName] = value ?? DBNull.Value;
            else
                dataObject.GetType().GetProperty(fieldName).SetValue(dataObject, value);
        }
        internal void OnItemValueChanged(DataFormItem item) {
            if(!isLoading && ValidationMode == CommitMode.LostFocus)
                ValidateItem(item);
        }
        bool ValidateItem(DataFormItem item) {
            try {
                ConvertToField(item.FieldName, item.EditorValue);
            } catch(Exception ex) {
                item.ErrorText = ex.Message;
                return false;
            }
            var e = new DataFormPropertyValidationEventArgs(item.FieldName, item.EditorValue);
            ValidateProperty?.Invoke(this, e);
            item.ErrorText = e.HasError ? e.ErrorText : null;
            return !e.HasError;
        }
        /// <summary>
        /// Checks each item, then the whole form; true when nothing failed. Errors show on their
        /// items.
        /// </summary>
        public bool Validate() {
            bool isValid = Items.Where(i => i.FieldName != null).Aggregate(true, (valid, item) => ValidateItem(item) && valid);
            var e = new DataFormValidationEventArgs(Items.Where(i => i.FieldName != null).ToDictionary(i => i.FieldName, i => i.EditorValue));
            ValidateForm?.Invoke(this, e);
            foreach(var error in e.Errors) {
                foreach(DataFormItem item in Items.Where(i => i.FieldName == error.Key))
                    item.ErrorText = error.Value;
            }
            return isValid && !e.HasErrors;
        }
        /// <summary>
        /// Writes the values that differ from the object's into it; read-only items are left alone.
        /// </summary>
        public void Commit() {
            foreach(DataFormItem item in Items.Where(i => i.FieldName != null && !i.IsReadOnly)) {
                if(!Equals(ReadField(item.FieldName), item.EditorValue))
                    WriteField(item.FieldName, item.EditorValue);
            }
        }
    }
}
