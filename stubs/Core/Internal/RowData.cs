// Stand-in for the vendor's row wrappers (DevExpress.XamarinForms.Core.Internal): field access
// over objects through reflection and over DataRow by column name.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;

namespace DevExpress.XamarinForms.Core.Internal {
    public class PropertyAccessorCache {
        readonly Dictionary<(Type, string), PropertyInfo> properties = new Dictionary<(Type, string), PropertyInfo>();
        public PropertyInfo GetProperty(object item, string fieldName) {
            if(item == null || string.IsNullOrEmpty(fieldName)) return null;
            var key = (item.GetType(), fieldName);
            if(!properties.TryGetValue(key, out var property)) {
                property = key.Item1.GetProperty(fieldName);
                properties[key] = property;
            }
            return property;
        }
        /// <summary>
        /// A value of another type is converted to the field's type; a failed conversion throws.
        /// </summary>
        public static object ConvertValue(object value, Type type) {
            if(value == null || type.IsInstanceOfType(value)) return value;
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.CurrentCulture);
        }
    }

    public abstract class DataSourceObjectRowDataBase {
        readonly PropertyAccessorCache cache;
        protected DataSourceObjectRowDataBase(PropertyAccessorCache cache) {
            this.cache = cache;
        }
        public object DataItem { get; private set; }
        public int RowHandle { get; private set; }
        public void FillRow(object dataItem, int rowHandle) {
            DataItem = dataItem;
            RowHandle = rowHandle;
        }
        public object GetFieldValue(string fieldName) {
            return cache.GetProperty(DataItem, fieldName)?.GetValue(DataItem);
        }
        public bool CanGetFieldValue(string fieldName) {
            return cache.GetProperty(DataItem, fieldName) != null;
        }
        public T GetFieldValueGeneric<T>(string fieldName) {
            object value = GetFieldValue(fieldName);
            return value == null ? default(T) : (T)value;
        }
        public string SetFieldValue(string fieldName, object value) {
            PropertyInfo property = cache.GetProperty(DataItem, fieldName);
            property.SetValue(DataItem, PropertyAccessorCache.ConvertValue(value, property.PropertyType));
            return null;
        }
    }

    public abstract class DataTableRowDataBase {
        public DataRow DataRow { get; private set; }
        public int RowHandle { get; private set; }
        public void FillRow(DataRow dataRow, int rowHandle) {
            DataRow = dataRow;
            RowHandle = rowHandle;
        }
        public object GetFieldValue(string fieldName) {
            object value = DataRow[fieldName];
            return value == DBNull.Value ? null : value;
        }
        public bool CanGetFieldValue(string fieldName) {
            return DataRow.Table.Columns.Contains(fieldName);
        }
        public T GetFieldValueGeneric<T>(string fieldName) {
            object value = GetFieldValue(fieldName);
            return value == null ? default(T) : (T)value;
        }
        public string SetFieldValue(string fieldName, object value) {
            DataRow[fieldName] = PropertyAccessorCache.ConvertValue(value, DataRow.Table.Columns[fieldName].DataType) ?? DBNull.Value;
            return null;
        }
    }
}
