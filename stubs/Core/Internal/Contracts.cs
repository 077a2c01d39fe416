// Stand-in for the contracts of the vendor's data engine (DevExpress.XamarinForms.Core.Internal):
// rows, sources, groups, sort and summary descriptions, written from the grid's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using DevExpress.Data;

namespace DevExpress.XamarinForms.Core.Internal {
    public interface IDataSourceRow {
        int RowHandle { get; set; }
        object DataObject { get; }
        object GetFieldValue(string fieldName);
        bool CanGetFieldValue(string fieldName);
        T GetFieldValueGeneric<T>(string fieldName);
        string SetFieldValue(string fieldName, object value);
    }
    public interface IDataSourceProvider {
        IDataSourceRow GetRow(int rowHandle, IDataSourceRow reuseRow);
    }
    public interface IDataSource : IDataSourceProvider {
        bool SupportsSorting { get; }
        bool SupportsGrouping { get; }
        bool SupportsFiltering { get; }
        int RowCount { get; }
        int SelectedRow { get; set; }
        Type ActualDataSourceType { get; }
        int DeleteRow(int rowHandle);
        void MoveRow(int sourceRowIndex, int targetRowIndex, Action modifyAction);
        event NotifyCollectionChangedEventHandler RowCollectionChanged;
        event DataCollectionChangedEventHandler BeforeRowCollectionChanged;
        event DataCollectionChangedEventHandler AfterRowCollectionChanged;
        event NotifyCollectionChangedEventHandler GroupCollectionChanged;
        void RaiseRowChanged(DataCollectionChangedEventArgs e);
        IGroupInfo GetGroup(int groupHandle);
        int GroupCount { get; }
        void BeginSort();
        void EndSort();
        void PopulateColumnValues<T>(int[] rowHandles, string fieldName, T[] values, IFieldValueVisitor fieldValueVisitor);
    }
    public interface IGroupInfo {
        string FieldName { get; }
        string DisplayText { get; }
        bool IsExpanded { get; }
    }
    public interface IFieldValueVisitor {
        ColumnSortMode ActualSortMode { get; }
        string GetFormattedFieldValue(IDataSourceRow row);
    }
    public interface ISortGroupDataSettings {
        void SetSortGroup(IList<SortDescriptor<IDataSourceRow>> groupDescriptors, SortDescriptor<IDataSourceRow> sortDescriptor);
    }
    public interface IColumnIntervalDisplayFormatProvider {
        string GroupIntervalMonthDisplayFormat { get; }
        string GroupIntervalQuarterDisplayFormat { get; }
        string GroupIntervalYearDisplayFormat { get; }
        string OutlookIntervals { get; }
        string GetDisplayText(string displayFormat, object value);
    }
    public interface IDataSourceProviderInstanceFactory<T> {
        T CreateDataTableSourceProvider(DataTable dataTable);
        T CreateObjectListSourceProvider(IList list);
        Type GetTypeForGenericListProvider();
        T CreateObjectEnumerableSourceProvider(IEnumerable collection);
        Type GetTypeForGenericEnumerableProvider();
    }

    /// <summary>
    /// Sorts or groups rows by one field. The visitor supplies display texts for DisplayText sorting.
    /// </summary>
    public class SortDescriptor<T> {
        public SortDescriptor(string fieldName, ColumnSortOrder sortOrder, IFieldValueVisitor fieldValueVisitor) {
            FieldName = fieldName;
            SortOrder = sortOrder;
            FieldValueVisitor = fieldValueVisitor;
        }
        public string FieldName { get; }
        public ColumnSortOrder SortOrder { get; }
        public IFieldValueVisitor FieldValueVisitor { get; }
        public ColumnGroupInterval GroupInterval { get; set; }
    }

    public enum DataControllerDataChangedType {
        Reset,
        RowAdded,
        RowDeleted,
        DataReplaced,
        DataReplacedWithSort
    }
    public enum DataSummaryType {
        Sum,
        Min,
        Max,
        Count,
        Average,
        Custom
    }

    public class DataCollectionChangedEventArgs : EventArgs {
        public DataCollectionChangedEventArgs(NotifyCollectionChangedAction action, int rowHandle) {
            Action = action;
            RowHandle = rowHandle;
        }
        public NotifyCollectionChangedAction Action { get; }
        public int RowHandle { get; }
    }
    public delegate void DataCollectionChangedEventHandler(object sender, DataCollectionChangedEventArgs e);

    public class CustomNotifyCollectionChangedEventArgs : NotifyCollectionChangedEventArgs {
        CustomNotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action) : base(action) { }
        CustomNotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, IList items, int index) : base(action, items, index) { }
        CustomNotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, IList newItems, IList oldItems, int index) : base(action, newItems, oldItems, index) { }
        CustomNotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, IList items, int index, int oldIndex) : base(action, items, index, oldIndex) { }
        /// <summary>
        /// Copies the change so that it can be raised again by another sender.
        /// </summary>
        public static CustomNotifyCollectionChangedEventArgs Create(NotifyCollectionChangedEventArgs e) {
            switch(e.Action) {
                case NotifyCollectionChangedAction.Add:
                    return new CustomNotifyCollectionChangedEventArgs(e.Action, e.NewItems, e.NewStartingIndex);
                case NotifyCollectionChangedAction.Remove:
                    return new CustomNotifyCollectionChangedEventArgs(e.Action, e.OldItems, e.OldStartingIndex);
                case NotifyCollectionChangedAction.Replace:
                    return new CustomNotifyCollectionChangedEventArgs(e.Action, e.NewItems, e.OldItems, e.NewStartingIndex);
                case NotifyCollectionChangedAction.Move:
                    return new CustomNotifyCollectionChangedEventArgs(e.Action, e.NewItems, e.NewStartingIndex, e.OldStartingIndex);
                default:
                    return new CustomNotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            }
        }
    }

    public class RowInfo {
        public RowInfo(int rowHandle) {
            RowHandle = rowHandle;
        }
        public int RowHandle { get; }
    }
    public class RowAllowInfo : RowInfo {
        public RowAllowInfo(int rowHandle) : base(rowHandle) { }
    }
    public class CustomSummaryInfo {
        public CustomSummaryInfo(string fieldName, IList<object> values) {
            FieldName = fieldName;
            Values = values;
        }
        public string FieldName { get; }
        public IList<object> Values { get; }
        public object TotalValue { get; set; }
    }

    public static class ExceptionValidationMessageHelper {
        /// <summary>
        /// Reflection wraps a setter's exception; the innermost message is the one a user can act on.
        /// </summary>
        public static string GetMessage(Exception exception) {
            while(exception.InnerException != null)
                exception = exception.InnerException;
            return exception.Message;
        }
    }
}
