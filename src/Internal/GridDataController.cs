/*
 * Adapts the shared DataController pipeline to the grid. The factory overrides put grid-specific
 * inner, filtered, sorted and grouped sources into the base class, and the Raise overrides turn
 * base-class notifications into public events. Row editing reaches the data through
 * ActualDataSource cast to IInnerGridDataSource, so it passes down the chain of grid sources. An
 * existing row is opened with BeginEditRow and committed with EndEditRow, which raises
 * DataChanged. A new row comes from AddNewRow and is committed with EndEditNewRow, which returns
 * its handle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.XamarinForms.Core.Internal;
using System.Linq;

namespace DevExpress.XamarinForms.DataGrid.Internal {
    public class GridDataController : DataController, IGridDataController {
        public GridDataController() { }
        protected override InnerDataSource CreateInnerDataSource() {
            return new InnerGridDataSource();
        }
        protected override FilteredDataSource CreateFilteredDataSource() {
            return new FilteredGridDataSource();
        }
        protected override SortedDataSource CreateSortedDataSource() {
            return new SortedGridDataSource();
        }
        protected override GroupedDataSource CreateGroupedDataSource() {
            return new GroupedGridDataSource();
        }
        GridDataControllerDataChangedEventHandler onBeforeDataChanged;
        public event GridDataControllerDataChangedEventHandler BeforeDataChanged {
            add { this.onBeforeDataChanged += value; }
            remove { this.onBeforeDataChanged -= value; }
        }
        GridDataControllerDataChangedEventHandler onDataChanged;
        public event GridDataControllerDataChangedEventHandler DataChanged {
            add {
                // A handler already in the invocation list is not added again, so subscribing the
                // same delegate twice still runs it once per change; BeforeDataChanged does not do
                // this check.
                if (this.onDataChanged == null || !this.onDataChanged.GetInvocationList().Contains(value))
                    this.onDataChanged += value;
            }
            remove { this.onDataChanged -= value; }
        }
        CustomSummaryEventHandler onCalculateCustomSummary;
        public event CustomSummaryEventHandler CalculateCustomSummary {
            add { this.onCalculateCustomSummary += value; }
            remove { this.onCalculateCustomSummary -= value; }
        }
        public event RowAllowEventHandler GroupCollapsing;
        public event RowAllowEventHandler GroupExpanding;
        public event RowEventHandler GroupCollapsed;
        public event RowEventHandler GroupExpanded;
        public event EventHandler GroupsCollectionChanged;

        protected override void RaiseBeforeDataChanged(DataControllerDataChangedType type) {
            if (this.onBeforeDataChanged != null) {
                GridDataControllerDataChangedEventArgs args = new GridDataControllerDataChangedEventArgs();
                args.ChangeType = type;
                this.onBeforeDataChanged(this, args);
            }
        }
        protected override void RaiseDataChanged(DataControllerDataChangedType type, int rowHandle) {
            if (this.onDataChanged != null) {
                GridDataControllerDataChangedEventArgs args = new GridDataControllerDataChangedEventArgs();
                args.ChangeType = type;
                args.RowHandle = rowHandle;
                this.onDataChanged(this, args);
            }
        }
        protected override void RaiseCalculateCustomSummary(CustomSummaryInfo info) {
            CustomSummaryEventArgs args = new CustomSummaryEventArgs(info);
            if (this.onCalculateCustomSummary != null)
                onCalculateCustomSummary(this, args);
        }
        /// <summary>
        /// With no subscriber the collapse is allowed. Otherwise every handler shares one args
        /// object, so the Allow value left by the last handler to set it decides.
        /// </summary>
        protected override bool RaiseGroupCollapsing(RowAllowInfo info) {
            if (this.GroupCollapsing != null) {
                RowAllowEventArgs args = new RowAllowEventArgs(info.RowHandle);
                this.GroupCollapsing(this, args);
                return args.Allow;
            }
            return true;
        }
        protected override bool RaiseGroupExpanding(RowAllowInfo info) {
            if(this.GroupExpanding != null) {
                RowAllowEventArgs args = new RowAllowEventArgs(info.RowHandle);
                this.GroupExpanding(this, args);
                return args.Allow;
            }
            return true;
        }
        protected override void RaiseGroupCollapsed(RowInfo info) {
            // The args are built even when nobody is subscribed; only the invocation is guarded.
            RowEventArgs args = new RowAllowEventArgs(info.RowHandle);
            if(this.GroupCollapsed != null)
                this.GroupCollapsed(this, args);
        }
        protected override void RaiseGroupExpanded(RowInfo info) {
            RowEventArgs args = new RowAllowEventArgs(info.RowHandle);
            if(this.GroupExpanded != null)
                this.GroupExpanded(this, args);
        }
        protected override void RaiseGroupsCollectionChanged() {
            if (this.GroupsCollectionChanged != null)
                this.GroupsCollectionChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// Returns the open generic type GenericListGridDataSource&lt;&gt;, the same type the
        /// provider factory reports for generic lists.
        /// </summary>
        protected override Type GetGenericDataSourceType() {
            return typeof(GenericListGridDataSource<>);
        }
        /// <summary>
        /// Passes null for the reusable row, so no existing row object is recycled. The returned
        /// object is edited and then handed to EndEditRow.
        /// </summary>
        public IDataSourceRow BeginEditRow(int rowHandle) {
            return GetRow(rowHandle, null);
        }
        public void EndEditRow(IDataSourceRow rowData) {
            // A null row is ignored and no DataChanged is raised.
            if(rowData == null) return;
            // The source index is read before and after the replacement to detect whether the edit
            // moved the row.
            int sourceRowIndexBeforeEdit = GetSourceRowIndex(rowData.RowHandle);
            ActualDataSource.NotifyRowReplaced(rowData.RowHandle);
            // Summaries are reset after the row is replaced, so they are not kept from the
            // pre-edit values.
            ResetSummaries();
            int sourceRowIndexAfterEdit = GetSourceRowIndex(rowData.RowHandle);
            DataControllerDataChangedType changeType = DataControllerDataChangedType.DataReplaced;
            // Example: if handle 3 gives source index 7 before the edit and 2 after it, the change
            // is reported as DataReplacedWithSort; if both reads give 7, it is DataReplaced.
            if(sourceRowIndexBeforeEdit != sourceRowIndexAfterEdit)
                changeType = DataControllerDataChangedType.DataReplacedWithSort;
            RaiseDataChanged(changeType, rowData.RowHandle);
        }
        /// <summary>
        /// The explicit IGridDataSource members forward to the same inner-source calls as the
        /// public AddNewRow and EndEditNewRow.
        /// </summary>
        IDataSourceRow IGridDataSource.CreateNewRow() {
            return (ActualDataSource as IInnerGridDataSource).CreateNewRow();
        }
        int IGridDataSource.AddNewRow(IDataSourceRow rowData) {
            return (ActualDataSource as IInnerGridDataSource).AddNewRow(rowData);
        }
        /// <summary>
        /// This only calls CreateNewRow. The row joins the data when it is passed to EndEditNewRow.
        /// </summary>
        public IDataSourceRow AddNewRow() {
            return (ActualDataSource as IInnerGridDataSource).CreateNewRow();
        }
        public int EndEditNewRow(IDataSourceRow rowData) {
            // int.MinValue is the same value the grid sources return when they cannot add a row.
            if(rowData == null) return int.MinValue;
            return (ActualDataSource as IInnerGridDataSource).AddNewRow(rowData);
        }
        public IList<GridColumn> GenerateColumns() {
            return (ActualDataSource as IInnerGridDataSource).GenerateColumns();
        }
        IDataSourceRow IDataSourceProvider.GetRow(int rowHandle, IDataSourceRow reuseRow) {
            return GetRow(rowHandle, reuseRow);
        }
        /// <summary>
        /// Reading this returns null when the assigned DataSource is not an IGridDataSource,
        /// because of the as cast.
        /// </summary>
        IGridDataSource IGridDataController.DataSource {
            get { return DataSource as IGridDataSource; }
            set { DataSource = value; }
        } 
    }

    /// <summary>
    /// BeforeDataChanged sets only ChangeType, so RowHandle stays 0 there; DataChanged fills in
    /// both.
    /// </summary>
    public class GridDataControllerDataChangedEventArgs : EventArgs {
        public DataControllerDataChangedType ChangeType { get; set; }
        public int RowHandle { get; set; }
    }
}
