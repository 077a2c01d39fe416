/*
 * Maps property types to column kinds so that a grid can build columns for an item type.
 * GenerateColumns reflects over public instance properties and keeps those that
 * TryCreateColumnByValueType accepts.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataGrid.Internal {
    /// <summary>
    /// Picks a column kind by value type. Types with no kind (collections, other objects) get no
    /// column.
    /// </summary>
    public class GridColumnAutoGenerator {
        static readonly HashSet<Type> numberTypes = new HashSet<Type> {
            typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(decimal)
        };
        public static GridColumn TryCreateColumnByValueType(Type type, string fieldName) {
            // Unwraps Nullable<T>, so int? becomes a NumberColumn and bool? becomes a
            // CheckBoxColumn.
            type = Nullable.GetUnderlyingType(type) ?? type;
            GridColumn column;
            if(type == typeof(string))
                column = new TextColumn();
            else if(type == typeof(bool))
                column = new CheckBoxColumn();
            else if(type == typeof(DateTime))
                column = new DateColumn();
            else if(type == typeof(TimeSpan))
                column = new TimeColumn();
            else if(numberTypes.Contains(type))
                column = new NumberColumn();
            else if(typeof(ImageSource).IsAssignableFrom(type))
                column = new ImageColumn();
            else if(type.IsEnum)
                column = new ComboBoxColumn() { ItemsSource = Enum.GetValues(type) };
            else
                return null;
            column.FieldName = fieldName;
            return column;
        }
        public IList<GridColumn> GenerateColumns(Type type) {
            var result = new List<GridColumn>();
            foreach(PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                // Write-only properties and indexers are skipped.
                if(!property.CanRead || property.GetIndexParameters().Length > 0) continue;
                GridColumn column = TryCreateColumnByValueType(property.PropertyType, property.Name);
                if(column == null) continue;
                // A property without a setter gives a read-only column. A private setter still
                // counts as writable, because CanWrite is then true.
                column.IsReadOnly = !property.CanWrite;
                result.Add(column);
            }
            return result;
        }
    }
}
