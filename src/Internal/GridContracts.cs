/*
 * Declares the contracts between the grid, its data layers and the native renderer: data-source
 * and controller interfaces, column generation, event argument types and delegates, and the
 * IGridDataProvider that the renderer drives. The argument classes are thin: RowEventArgs carries
 * only a row handle, and CustomSummaryEventArgs forwards to the info it wraps.
 */
using System;
using System.Collections.Generic;
using DevExpress.XamarinForms.Core.Internal;

namespace DevExpress.XamarinForms.DataGrid.Internal {
    /// <summary>
    /// CreateNewRow builds a row that is not yet in the source, and AddNewRow inserts it and
    /// returns its index.
    /// </summary>
    public interface IGridDataSource : IDataSource {
        IDataSourceRow CreateNewRow();
        int AddNewRow(IDataSourceRow rowData);
    }
    /// <summary>
    /// Has the same row-creation pair plus GenerateColumns, but not the IDataSource members.
    /// </summary>
    public interface IInnerGridDataSource {
        IDataSourceRow CreateNewRow();
        int AddNewRow(IDataSourceRow rowData);
        IList<GridColumn> GenerateColumns();
    }
    public interface IGridColumnsProvider {
        IList<GridColumn> GenerateColumns();
    }
    /// <summary>
    /// Extends the data source contract while wrapping another source in DataSource. BeginEditRow
    /// and AddNewRow hand out row objects, and these come back through EndEditRow and
    /// EndEditNewRow.
    /// </summary>
    public interface IGridDataController : IGridDataSource {
        IGridDataSource DataSource { get; set; }
        IDataSourceRow BeginEditRow(int rowHandle);
        void EndEditRow(IDataSourceRow rowData);
        IDataSourceRow AddNewRow();
        int EndEditNewRow(IDataSourceRow rowData);
        IList<GridColumn> GenerateColumns();
        event GridDataControllerDataChangedEventHandler BeforeDataChanged;
        event GridDataControllerDataChangedEventHandler DataChanged;
        event CustomSummaryEventHandler CalculateCustomSummary;
        event RowAllowEventHandler GroupCollapsing;
        event RowAllowEventHandler GroupExpanding;
        event RowEventHandler GroupCollapsed;
        event RowEventHandler GroupExpanded;
        event EventHandler GroupsCollectionChanged;
    }
    public delegate void GridDataControllerDataChangedEventHandler(object sender, GridDataControllerDataChangedEventArgs e);

    /// <summary>
    /// Setting TotalValue writes into the wrapped info, so a handler's result lands in the object
    /// the caller passed in.
    /// </summary>
    public class CustomSummaryEventArgs : EventArgs {
        readonly CustomSummaryInfo info;
        public CustomSummaryEventArgs(CustomSummaryInfo info) {
            this.info = info;
        }
        public string FieldName { get { return info.FieldName; } }
        public IList<object> Values { get { return info.Values; } }
        public object TotalValue {
            get { return info.TotalValue; }
            set { info.TotalValue = value; }
        }
    }
    public delegate void CustomSummaryEventHandler(object sender, CustomSummaryEventArgs e);

    public class RowEventArgs : EventArgs {
        public RowEventArgs(int rowHandle) {
            RowHandle = rowHandle;
        }
        public int RowHandle { get; }
    }
    public delegate void RowEventHandler(object sender, RowEventArgs e);
    public class RowAllowEventArgs : RowEventArgs {
        public RowAllowEventArgs(int rowHandle) : base(rowHandle) { }
        /// <summary>
        /// Starts true, and a handler can set it to false.
        /// </summary>
        public bool Allow { get; set; } = true;
    }
    public delegate void RowAllowEventHandler(object sender, RowAllowEventArgs e);
    public delegate void CreateUnboundFieldFunctionEventHandler(object sender, CreateUnboundFieldFunctionEventArgs e);

    public interface ICustomCellTextProvider {
        string GetDisplayText(object value, int rowHandle, string fieldName);
    }
    /// <summary>
    /// What the native renderer reads to draw the rows and the footer, and the gestures it hands
    /// back. Row handles of group rows are negative; visible indexes count the rows on screen.
    /// </summary>
    public interface IGridDataProvider {
        int VisibleRowCount { get; }
        /// <summary>
        /// Maps an on-screen index to the row handle that the other members take.
        /// </summary>
        int GetRowHandle(int visibleIndex);
        bool IsGroupRow(int rowHandle);
        string GetGroupRowText(int rowHandle);
        object GetRowItem(int rowHandle);
        object GetCellValue(int rowHandle, string fieldName);
        /// <summary>
        /// Takes a column's visible index, not a field name.
        /// </summary>
        TotalSummaryData GetTotalSummaryModel(int columnVisibleIndex);
        void OnRowTap(int rowHandle);
        /// <summary>
        /// Opens the in-place edit of the cell, or gives null where the grid allows none; the
        /// renderer writes through ICellDataProvider and ends it with ApplyEditorResults.
        /// </summary>
        EditRowViewModel OnCellTap(int rowHandle, string fieldName);
        void OnGroupRowTap(int rowHandle);
        void OnHeaderTap(int columnVisibleIndex);
        void OnPullToRefresh();
        void OnLoadMore();
        /// <summary>
        /// Both arguments are row handles, not visible indexes.
        /// </summary>
        void OnRowDrop(int rowHandle, int targetRowHandle);
        void OnRowDelete(int rowHandle);
    }
}
