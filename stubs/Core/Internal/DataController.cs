// Stand-in for the vendor's data engine (DevExpress.XamarinForms.Core.Internal). The controller
// chains inner -> filtered -> sorted -> grouped over the bound source. Data row handles are
// positions in display order; group rows have negative handles (-1 for the first group);
// int.MinValue is "no row".
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using DevExpress.Data;
using NCalc;

namespace DevExpress.XamarinForms.Core.Internal {
    public abstract class DataController : IDataSource, ISortGroupDataSettings {
        public const int InvalidRowHandle = int.MinValue;
        readonly InnerDataSource inner;
        readonly FilteredDataSource filtered;
        readonly SortedDataSource sorted;
        readonly GroupedDataSource grouped;
        readonly Dictionary<(string, DataSummaryType), object> summaries = new Dictionary<(string, DataSummaryType), object>();
        int lockCount;
        bool changedWhileLocked;

        protected DataController() {
            inner = CreateInnerDataSource();
            inner.Controller = this;
            filtered = CreateFilteredDataSource();
            filtered.DataSource = inner;
            sorted = CreateSortedDataSource();
            sorted.DataSource = filtered;
            grouped = CreateGroupedDataSource();
            grouped.DataSource = sorted;
            grouped.Process();
        }
        protected abstract InnerDataSource CreateInnerDataSource();
        protected abstract FilteredDataSource CreateFilteredDataSource();
        protected abstract SortedDataSource CreateSortedDataSource();
        protected abstract GroupedDataSource CreateGroupedDataSource();
        protected abstract Type GetGenericDataSourceType();
        protected abstract void RaiseBeforeDataChanged(DataControllerDataChangedType type);
        protected abstract void RaiseDataChanged(DataControllerDataChangedType type, int rowHandle);
        protected abstract void RaiseCalculateCustomSummary(CustomSummaryInfo info);
        protected abstract bool RaiseGroupCollapsing(RowAllowInfo info);
        protected abstract bool RaiseGroupExpanding(RowAllowInfo info);
        protected abstract void RaiseGroupCollapsed(RowInfo info);
        protected abstract void RaiseGroupExpanded(RowInfo info);
        protected abstract void RaiseGroupsCollectionChanged();

        public IDataSource DataSource {
            get { return inner.DataSource; }
            set {
                inner.DataSource = value;
                Refresh(DataControllerDataChangedType.Reset);
            }
        }
        public GroupedDataSource ActualDataSource { get { return grouped; } }
        public IColumnIntervalDisplayFormatProvider IntervalDisplayFormatProvider {
            get { return grouped.IntervalDisplayFormatProvider; }
            set { grouped.IntervalDisplayFormatProvider = value; }
        }
        public string FilterString {
            get { return filtered.FilterString; }
            set {
                filtered.FilterString = value;
                Refresh(DataControllerDataChangedType.Reset);
            }
        }
        public bool GroupsInitiallyExpanded {
            get { return grouped.GroupsInitiallyExpanded; }
            set {
                grouped.GroupsInitiallyExpanded = value;
                grouped.ResetExpandState();
            }
        }
        public void SetSortGroup(IList<SortDescriptor<IDataSourceRow>> groupDescriptors, SortDescriptor<IDataSourceRow> sortDescriptor) {
            if(!groupDescriptors.Select(d => (d.FieldName, d.GroupInterval)).SequenceEqual(sorted.GroupDescriptors.Select(d => (d.FieldName, d.GroupInterval))))
                grouped.ClearExpandState();
            sorted.GroupDescriptors = groupDescriptors;
            sorted.SortDescriptor = sortDescriptor;
            Refresh(DataControllerDataChangedType.Reset);
        }
        /// <summary>
        /// While an update is locked, changes of the source are only noted; the last EndUpdate
        /// refreshes once.
        /// </summary>
        public void BeginUpdate() {
            lockCount++;
        }
        public void EndUpdate() {
            if(--lockCount == 0 && changedWhileLocked) {
                changedWhileLocked = false;
                Refresh(DataControllerDataChangedType.Reset);
            }
        }
        internal void OnDataSourceChanged(DataControllerDataChangedType type) {
            if(lockCount > 0)
                changedWhileLocked = true;
            else
                Refresh(type);
        }
        public int Refresh(DataControllerDataChangedType type, int sourceIndex = InvalidRowHandle) {
            RaiseBeforeDataChanged(type);
            bool hadGroups = grouped.Groups.Count > 0;
            grouped.Process();
            ResetSummaries();
            if(hadGroups || grouped.Groups.Count > 0)
                RaiseGroupsCollectionChanged();
            RowCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            int rowHandle = GetRowHandleBySourceIndex(sourceIndex);
            RaiseDataChanged(type, rowHandle);
            return rowHandle;
        }

        public int RowCount { get { return sorted.Rows.Count; } }
        public int VisibleRowCount { get { return grouped.VisibleRows.Count; } }
        public int GetRowHandleByVisibleIndex(int visibleIndex) {
            return visibleIndex >= 0 && visibleIndex < grouped.VisibleRows.Count ? grouped.VisibleRows[visibleIndex] : InvalidRowHandle;
        }
        public bool IsGroupRow(int rowHandle) {
            return grouped.GetGroupInfo(rowHandle) != null;
        }
        public int GetSourceRowIndex(int rowHandle) {
            return rowHandle >= 0 && rowHandle < sorted.Rows.Count ? sorted.Rows[rowHandle] : InvalidRowHandle;
        }
        public int GetRowHandleBySourceIndex(int sourceIndex) {
            int rowHandle = sorted.Rows.IndexOf(sourceIndex);
            return rowHandle < 0 ? InvalidRowHandle : rowHandle;
        }
        public IDataSourceRow GetRow(int rowHandle, IDataSourceRow reuseRow) {
            int sourceIndex = GetSourceRowIndex(rowHandle);
            if(sourceIndex == InvalidRowHandle) return null;
            IDataSourceRow row = inner.GetRow(sourceIndex, reuseRow);
            if(row != null) row.RowHandle = rowHandle;
            return row;
        }
        public int FindRowHandle(object item) {
            IDataSourceRow row = null;
            for(int rowHandle = 0; rowHandle < sorted.Rows.Count; rowHandle++) {
                row = inner.GetRow(sorted.Rows[rowHandle], row);
                if(Equals(row.DataObject, item)) return rowHandle;
            }
            return InvalidRowHandle;
        }
        public int DeleteRow(int rowHandle) {
            int sourceIndex = GetSourceRowIndex(rowHandle);
            return sourceIndex == InvalidRowHandle ? InvalidRowHandle : inner.DataSource.DeleteRow(sourceIndex);
        }
        public void MoveRow(int rowHandle, int targetRowHandle, Action modifyAction) {
            int sourceIndex = GetSourceRowIndex(rowHandle);
            int targetIndex = GetSourceRowIndex(targetRowHandle);
            if(sourceIndex != InvalidRowHandle && targetIndex != InvalidRowHandle)
                inner.DataSource.MoveRow(sourceIndex, targetIndex, modifyAction);
        }

        public IGroupInfo GetGroup(int groupHandle) { return grouped.GetGroupInfo(groupHandle); }
        public int GroupCount { get { return grouped.Groups.Count; } }
        public bool CollapseGroupRow(int rowHandle) { return ChangeGroupExpanded(rowHandle, false); }
        public bool ExpandGroupRow(int rowHandle) { return ChangeGroupExpanded(rowHandle, true); }
        bool ChangeGroupExpanded(int rowHandle, bool expand) {
            GroupInfo group = grouped.GetGroupInfo(rowHandle);
            if(group == null || group.IsExpanded == expand) return false;
            var info = new RowAllowInfo(rowHandle);
            if(!(expand ? RaiseGroupExpanding(info) : RaiseGroupCollapsing(info))) return false;
            grouped.SetExpanded(group, expand);
            if(expand)
                RaiseGroupExpanded(info);
            else
                RaiseGroupCollapsed(info);
            return true;
        }

        public void ResetSummaries() {
            summaries.Clear();
        }
        internal object CalculateSummary(DataSummary summary) {
            var key = (summary.FieldName, summary.SummaryType);
            if(summaries.TryGetValue(key, out object result)) return result;
            object[] values = new object[sorted.Rows.Count];
            inner.DataSource.PopulateColumnValues(sorted.Rows.ToArray(), summary.FieldName, values, null);
            var present = values.Where(v => v != null).ToList();
            switch(summary.SummaryType) {
                case DataSummaryType.Count:
                    result = values.Length;
                    break;
                case DataSummaryType.Sum:
                    result = present.Sum(v => Convert.ToDecimal(v, CultureInfo.InvariantCulture));
                    break;
                case DataSummaryType.Average:
                    result = present.Count == 0 ? null : (object)present.Average(v => Convert.ToDecimal(v, CultureInfo.InvariantCulture));
                    break;
                case DataSummaryType.Min:
                    result = present.OrderBy(v => v, SortedDataSource.ValueComparer).FirstOrDefault();
                    break;
                case DataSummaryType.Max:
                    result = present.OrderBy(v => v, SortedDataSource.ValueComparer).LastOrDefault();
                    break;
                default:
                    var info = new CustomSummaryInfo(summary.FieldName, values);
                    RaiseCalculateCustomSummary(info);
                    result = info.TotalValue;
                    break;
            }
            summaries[key] = result;
            return result;
        }

        public bool SupportsSorting { get { return true; } }
        public bool SupportsGrouping { get { return true; } }
        public bool SupportsFiltering { get { return true; } }
        public int SelectedRow { get; set; }
        public Type ActualDataSourceType { get { return inner.DataSource.ActualDataSourceType; } }
        public event NotifyCollectionChangedEventHandler RowCollectionChanged;
        public event DataCollectionChangedEventHandler BeforeRowCollectionChanged;
        public event DataCollectionChangedEventHandler AfterRowCollectionChanged;
        public event NotifyCollectionChangedEventHandler GroupCollectionChanged;
        public void RaiseRowChanged(DataCollectionChangedEventArgs e) {
            inner.DataSource.RaiseRowChanged(new DataCollectionChangedEventArgs(e.Action, GetSourceRowIndex(e.RowHandle)));
        }
        public void BeginSort() { inner.DataSource.BeginSort(); }
        public void EndSort() { inner.DataSource.EndSort(); }
        public void PopulateColumnValues<T>(int[] rowHandles, string fieldName, T[] values, IFieldValueVisitor fieldValueVisitor) {
            inner.DataSource.PopulateColumnValues(rowHandles.Select(GetSourceRowIndex).ToArray(), fieldName, values, fieldValueVisitor);
        }
    }

    public class DataSummary {
        readonly DataController controller;
        public DataSummary(DataController controller, string fieldName, DataSummaryType summaryType) {
            this.controller = controller;
            FieldName = fieldName;
            SummaryType = summaryType;
        }
        public string FieldName { get; }
        public DataSummaryType SummaryType { get; }
        public object GetSummaryValue() {
            return controller.CalculateSummary(this);
        }
    }

    /// <summary>
    /// The bound source; its row handles are source indices.
    /// </summary>
    public class InnerDataSource {
        IDataSource dataSource;
        public InnerDataSource() : this(null) { }
        public InnerDataSource(IDataSource dataSource) {
            DataSource = dataSource;
        }
        internal DataController Controller { get; set; }
        public IDataSource DataSource {
            get { return dataSource; }
            set {
                UnsubscribeDataSourceEvents();
                dataSource = value ?? CreateEmptyDataSource();
                SubscribeDataSourceEvents();
            }
        }
        protected virtual EmptyDataSource CreateEmptyDataSource() {
            return new EmptyDataSource();
        }
        public int RowCount { get { return dataSource.RowCount; } }
        public IDataSourceRow GetRow(int sourceIndex, IDataSourceRow reuseRow) {
            return dataSource.GetRow(sourceIndex, reuseRow);
        }
        protected void SubscribeDataSourceEvents() {
            if(dataSource != null)
                dataSource.RowCollectionChanged += OnDataSourceRowCollectionChanged;
        }
        protected void UnsubscribeDataSourceEvents() {
            if(dataSource != null)
                dataSource.RowCollectionChanged -= OnDataSourceRowCollectionChanged;
        }
        void OnDataSourceRowCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            var type = e.Action == NotifyCollectionChangedAction.Add ? DataControllerDataChangedType.RowAdded
                : e.Action == NotifyCollectionChangedAction.Remove ? DataControllerDataChangedType.RowDeleted : DataControllerDataChangedType.Reset;
            Controller?.OnDataSourceChanged(type);
        }
        /// <summary>
        /// Gives the row handle of the added source row, or int.MinValue when nothing was added.
        /// </summary>
        protected int NotifyRowAdded(int sourceIndex) {
            if(sourceIndex == DataController.InvalidRowHandle) return sourceIndex;
            return Controller.Refresh(DataControllerDataChangedType.RowAdded, sourceIndex);
        }
    }

    /// <summary>
    /// Keeps the source rows whose FilterString is true; NCalc evaluates it with each [Field] set to
    /// the row's value.
    /// </summary>
    public class FilteredDataSource {
        public InnerDataSource DataSource { get; set; }
        public string FilterString { get; set; }
        internal List<int> Rows { get; } = new List<int>();
        internal void Process() {
            Rows.Clear();
            int count = DataSource.RowCount;
            if(string.IsNullOrEmpty(FilterString)) {
                Rows.AddRange(Enumerable.Range(0, count));
                return;
            }
            var expression = new Expression(FilterString);
            var names = expression.GetParameterNames();
            IDataSourceRow row = null;
            for(int i = 0; i < count; i++) {
                row = DataSource.GetRow(i, row);
                foreach(string name in names)
                    expression.Parameters[name] = row.GetFieldValue(name);
                if(expression.Evaluate() is bool fits && fits)
                    Rows.Add(i);
            }
        }
    }

    /// <summary>
    /// Orders the filtered rows by the group keys (a group interval applies to them alone), then by
    /// the sort column; equal rows keep their source order.
    /// </summary>
    public class SortedDataSource {
        internal static readonly IComparer<object> ValueComparer = Comparer<object>.Create(CompareValues);
        public FilteredDataSource DataSource { get; set; }
        internal IList<SortDescriptor<IDataSourceRow>> GroupDescriptors { get; set; } = new List<SortDescriptor<IDataSourceRow>>();
        internal SortDescriptor<IDataSourceRow> SortDescriptor { get; set; }
        internal List<int> Rows { get; } = new List<int>();
        internal List<object[]> GroupKeys { get; } = new List<object[]>();
        internal InnerDataSource Inner { get { return DataSource.DataSource; } }
        internal void Process() {
            DataSource.Process();
            int[] handles = DataSource.Rows.ToArray();
            var descriptors = GroupDescriptors.ToList();
            if(SortDescriptor != null && SortDescriptor.SortOrder != ColumnSortOrder.None)
                descriptors.Add(SortDescriptor);
            var keys = new object[descriptors.Count][];
            IDataSource source = Inner.DataSource;
            source.BeginSort();
            try {
                for(int level = 0; level < descriptors.Count; level++) {
                    keys[level] = new object[handles.Length];
                    source.PopulateColumnValues(handles, descriptors[level].FieldName, keys[level], descriptors[level].FieldValueVisitor);
                    for(int i = 0; level < GroupDescriptors.Count && i < handles.Length; i++)
                        keys[level][i] = GetIntervalKey(keys[level][i], descriptors[level].GroupInterval);
                }
            } finally {
                source.EndSort();
            }
            var order = Enumerable.Range(0, handles.Length).OrderBy(i => i, Comparer<int>.Create((a, b) => {
                for(int level = 0; level < descriptors.Count; level++) {
                    int result = CompareValues(keys[level][a], keys[level][b]);
                    if(result != 0)
                        return descriptors[level].SortOrder == ColumnSortOrder.Descending ? -result : result;
                }
                return 0;
            })).ToList();
            Rows.Clear();
            Rows.AddRange(order.Select(i => handles[i]));
            GroupKeys.Clear();
            GroupKeys.AddRange(order.Select(i => Enumerable.Range(0, GroupDescriptors.Count).Select(level => keys[level][i]).ToArray()));
        }
        static int CompareValues(object x, object y) {
            if(x == null || y == null) return x == null ? (y == null ? 0 : -1) : 1;
            if(x.GetType() != y.GetType() && x is IConvertible && y is IConvertible && !(x is string) && !(y is string))
                return Convert.ToDecimal(x, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(y, CultureInfo.InvariantCulture));
            return Comparer<object>.Default.Compare(x, y);
        }
        internal static object GetIntervalKey(object value, ColumnGroupInterval interval) {
            if(!(value is DateTime date)) return value;
            switch(interval) {
                case ColumnGroupInterval.DateMonth: return new DateTime(date.Year, date.Month, 1);
                case ColumnGroupInterval.DateQuarter: return new DateTime(date.Year, (date.Month - 1) / 3 * 3 + 1, 1);
                case ColumnGroupInterval.DateYear: return new DateTime(date.Year, 1, 1);
                case ColumnGroupInterval.DateRange: return GetDateRange(date.Date, DateTime.Today);
                default: return value;
            }
        }
        /// <summary>
        /// The index of the date's range among the OutlookIntervals names: Older, Last Month,
        /// Earlier this Month, Last Week, Earlier this Week, Yesterday, Today, Tomorrow, Later this
        /// Week, Next Week, Later this Month, Next Month, Beyond Next Month. The latest range whose
        /// start the date has reached wins.
        /// </summary>
        internal static int GetDateRange(DateTime date, DateTime today) {
            DateTime month = new DateTime(today.Year, today.Month, 1);
            DateTime week = today.AddDays(-(((int)today.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7));
            DateTime[] starts = {
                DateTime.MinValue, month.AddMonths(-1), month, week.AddDays(-7), week, today.AddDays(-1), today,
                today.AddDays(1), today.AddDays(2), week.AddDays(7), week.AddDays(14), month.AddMonths(1), month.AddMonths(2)
            };
            for(int range = starts.Length - 1; range > 0; range--) {
                if(date >= starts[range]) return range;
            }
            return 0;
        }
    }

    class GroupInfo : IGroupInfo {
        public int Level { get; set; }
        public string FieldName { get; set; }
        public string DisplayText { get; set; }
        public bool IsExpanded { get; set; }
        public string Key { get; set; }
    }

    /// <summary>
    /// Puts a group row before the rows of each group and leaves collapsed groups' rows out of the
    /// visible rows.
    /// </summary>
    public class GroupedDataSource {
        readonly Dictionary<string, bool> expandState = new Dictionary<string, bool>();
        readonly List<int> layout = new List<int>();
        public SortedDataSource DataSource { get; set; }
        public IColumnIntervalDisplayFormatProvider IntervalDisplayFormatProvider { get; set; }
        public bool GroupsInitiallyExpanded { get; set; } = true;
        internal List<GroupInfo> Groups { get; } = new List<GroupInfo>();
        internal List<int> VisibleRows { get; } = new List<int>();

        public void NotifyRowReplaced(int rowHandle) {
            Process();
        }
        internal void Process() {
            DataSource.Process();
            Groups.Clear();
            layout.Clear();
            var descriptors = DataSource.GroupDescriptors;
            for(int rowHandle = 0; rowHandle < DataSource.Rows.Count; rowHandle++) {
                object[] keys = DataSource.GroupKeys[rowHandle];
                int level = 0;
                while(level < keys.Length && rowHandle > 0 && Equals(keys[level], DataSource.GroupKeys[rowHandle - 1][level]))
                    level++;
                for(; level < keys.Length; level++) {
                    string key = level + ":" + string.Join("\u001f", keys.Take(level + 1));
                    Groups.Add(new GroupInfo {
                        Level = level, FieldName = descriptors[level].FieldName, Key = key,
                        IsExpanded = expandState.TryGetValue(key, out bool expanded) ? expanded : GroupsInitiallyExpanded,
                        DisplayText = GetDisplayText(descriptors[level], rowHandle)
                    });
                    layout.Add(-Groups.Count);
                }
                layout.Add(rowHandle);
            }
            UpdateVisibleRows();
        }
        string GetDisplayText(SortDescriptor<IDataSourceRow> descriptor, int rowHandle) {
            IDataSourceRow row = DataSource.Inner.GetRow(DataSource.Rows[rowHandle], null);
            var provider = IntervalDisplayFormatProvider;
            if(row.GetFieldValue(descriptor.FieldName) is DateTime date) {
                switch(descriptor.GroupInterval) {
                    case ColumnGroupInterval.DateMonth: return provider.GetDisplayText(provider.GroupIntervalMonthDisplayFormat, date);
                    case ColumnGroupInterval.DateQuarter: return string.Format(CultureInfo.CurrentCulture, provider.GroupIntervalQuarterDisplayFormat, (date.Month + 2) / 3, date.Year);
                    case ColumnGroupInterval.DateYear: return provider.GetDisplayText(provider.GroupIntervalYearDisplayFormat, date);
                    case ColumnGroupInterval.DateRange: return provider.OutlookIntervals.Split(';')[SortedDataSource.GetDateRange(date.Date, DateTime.Today)];
                }
            }
            return descriptor.FieldValueVisitor.GetFormattedFieldValue(row);
        }
        void UpdateVisibleRows() {
            VisibleRows.Clear();
            int hiddenBelow = int.MaxValue;
            foreach(int rowHandle in layout) {
                GroupInfo group = GetGroupInfo(rowHandle);
                if(group == null) {
                    if(hiddenBelow == int.MaxValue) VisibleRows.Add(rowHandle);
                    continue;
                }
                if(group.Level > hiddenBelow) continue;
                hiddenBelow = group.IsExpanded ? int.MaxValue : group.Level;
                VisibleRows.Add(rowHandle);
            }
        }
        internal GroupInfo GetGroupInfo(int rowHandle) {
            int index = -rowHandle - 1;
            return rowHandle < 0 && index < Groups.Count ? Groups[index] : null;
        }
        internal void SetExpanded(GroupInfo group, bool expanded) {
            group.IsExpanded = expanded;
            expandState[group.Key] = expanded;
            UpdateVisibleRows();
        }
        internal void ClearExpandState() {
            expandState.Clear();
        }
        internal void ResetExpandState() {
            expandState.Clear();
            foreach(GroupInfo group in Groups)
                group.IsExpanded = GroupsInitiallyExpanded;
            UpdateVisibleRows();
        }
    }
}
