/*
 * Core of the grid control. It wraps an items source so that unbound columns get their values from
 * CustomUnboundColumnData, then feeds it into one data controller that filters, sorts, groups and
 * sums the rows, and exposes the result to a renderer through IGridDataProvider and to cell
 * editors through ICellDataProvider. Selection is kept as a row handle and an item that each
 * follow the other. Edits go through EditRowViewModel: GetEditRowViewModel opens one and
 * ApplyEditorResults writes it back and ends it; an edit with a field name is held as the single
 * in-place edit that ICellDataProvider reads. Nearly every visual property change, style change
 * and collection change ends in RequestLayout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.XamarinForms.Core.Internal;
using DevExpress.XamarinForms.DataGrid.Internal;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataGrid {
    /// <summary>
    /// Row handles of data rows count from 0 in display order; group rows have negative handles and
    /// GridDataController.InvalidRowHandle (int.MinValue) is no row.
    /// </summary>
    public partial class DataGridView {
        /// <summary>
        /// The one controller for the grid's lifetime; the public group and summary events below
        /// store their handlers directly on it.
        /// </summary>
        readonly GridDataController controller = new GridDataController();
        /// <summary>
        /// Rebuilt on every SetDataSource call; it wraps the source provider and adds the unbound
        /// fields of the current columns.
        /// </summary>
        UnboundColumnsDataSource unboundColumnsDataSource;
        /// <summary>
        /// Replaced as a whole by UpdateSortingColumnManager, never changed in place.
        /// </summary>
        SortingColumnManager sortingColumnManager;
        /// <summary>
        /// The open in-place edit, or null. It is set only by a GetEditRowViewModel call whose cell
        /// index names a field, and cleared only by ApplyEditorResults on that same view model.
        /// </summary>
        EditRowViewModel inplaceEditViewModel;

        /// <summary>
        /// Order matters: the collections and their handlers must exist before SetDataSource, which
        /// reads Columns and may add generated columns, and before UpdateSortingColumnManager,
        /// which hands Columns to the manager.
        /// </summary>
        public DataGridView() {
            Columns = new GridColumnCollection();
            Columns.CollectionChanged += OnColumnsCollectionChanged;
            TotalSummaries = new ObservableCollection<GridColumnSummary>();
            TotalSummaries.CollectionChanged += OnTotalSummariesCollectionChanged;
            controller.IntervalDisplayFormatProvider = GridColumnIntervalDisplayFormatProvider.Instance;
            // Subscribed before the first data source is assigned, so data changes from that
            // assignment on reach the selection logic.
            controller.DataChanged += OnControllerDataChanged;
            // Starts with a source built from null, so the controller and the unbound wrapper
            // exist even before ItemsSource is set.
            SetDataSource(null);
            UpdateSortingColumnManager();
        }

        public GridColumnCollection Columns { get; }
        public ObservableCollection<GridColumnSummary> TotalSummaries { get; }
        internal GridDataController Controller { get { return controller; } }
        /// <summary>
        /// Asks for the value of an unbound column's cell (IsGetData) or hands over a value written
        /// into one.
        /// </summary>
        public event EventHandler<UnboundColumnDataEventArgs> CustomUnboundColumnData;
        /// <summary>
        /// Add and remove forward straight to the controller, so handlers live on the controller
        /// and see whatever sender it passes.
        /// </summary>
        public event CustomSummaryEventHandler CalculateCustomSummary {
            add { controller.CalculateCustomSummary += value; }
            remove { controller.CalculateCustomSummary -= value; }
        }
        public event RowAllowEventHandler GroupCollapsing {
            add { controller.GroupCollapsing += value; }
            remove { controller.GroupCollapsing -= value; }
        }
        public event RowAllowEventHandler GroupExpanding {
            add { controller.GroupExpanding += value; }
            remove { controller.GroupExpanding -= value; }
        }
        public event RowEventHandler GroupCollapsed {
            add { controller.GroupCollapsed += value; }
            remove { controller.GroupCollapsed -= value; }
        }
        public event RowEventHandler GroupExpanded {
            add { controller.GroupExpanded += value; }
            remove { controller.GroupExpanded -= value; }
        }

        /// <summary>
        /// A new source replaces the whole wrapper. UpdateUnboundFields runs before the wrapper is
        /// given to the controller, so the controller sees the unbound fields from the start.
        /// </summary>
        void SetDataSource(object itemsSource) {
            unboundColumnsDataSource = new UnboundColumnsDataSource(GridDataSourceProviderFactory.Instance.Create(itemsSource));
            unboundColumnsDataSource.CreateUnboundFieldFunction += OnCreateUnboundFieldFunction;
            unboundColumnsDataSource.CreateUnboundFieldSetter += OnCreateUnboundFieldSetter;
            unboundColumnsDataSource.UpdateUnboundFields(Columns);
            ((IGridDataController)controller).DataSource = unboundColumnsDataSource;
            // Columns are generated only when the collection is empty, so explicit or earlier
            // generated columns survive a new items source. A null result is treated as no
            // columns, and each added column goes through OnColumnsCollectionChanged.
            if(AutoGenerateColumnsMode == AutoGenerateColumnsMode.Auto && Columns.Count == 0) {
                foreach(GridColumn column in controller.GenerateColumns() ?? new GridColumn[0])
                    Columns.Add(column);
            }
            // Selects handle 0, the first data row, when initial selection is allowed and there
            // are rows; otherwise it clears the selection with InvalidRowHandle.
            SelectRow(AllowInitiallySelectedRow && controller.RowCount > 0 ? 0 : GridDataController.InvalidRowHandle);
        }
        void OnCreateUnboundFieldFunction(object sender, CreateUnboundFieldFunctionEventArgs e) {
            // Copied into a local so each generated delegate stays bound to its own column's field
            // name.
            string fieldName = e.FieldName;
            e.Function = row => RaiseCustomUnboundColumnData(fieldName, row, true, null);
        }
        void OnCreateUnboundFieldSetter(object sender, CreateUnboundFieldFunctionEventArgs e) {
            string fieldName = e.FieldName;
            e.Setter = (row, value) => RaiseCustomUnboundColumnData(fieldName, row, false, value);
        }
        /// <summary>
        /// Builds the args around the row's DataObject, not the wrapper row. It returns whatever
        /// Value the handlers leave in the args; with no subscriber, that is what the args held
        /// after construction.
        /// </summary>
        object RaiseCustomUnboundColumnData(string fieldName, IDataSourceRow row, bool isGetData, object value) {
            var args = new UnboundColumnDataEventArgs(fieldName, row.DataObject, isGetData, value);
            CustomUnboundColumnData?.Invoke(this, args);
            return args.Value;
        }
        void OnColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Only added columns are attached; for removes and resets NewItems is null and the
            // empty array skips the loop. The unbound field list is rebuilt for every kind of
            // change.
            foreach(GridColumn column in e.NewItems ?? new GridColumn[0])
                column.Grid = this;
            unboundColumnsDataSource.UpdateUnboundFields(Columns);
            RequestLayout();
        }
        void OnTotalSummariesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            foreach(GridColumnSummary summary in e.NewItems ?? new GridColumnSummary[0])
                summary.Grid = this;
            RequestLayout();
        }
        /// <summary>
        /// Unhooks the old manager from the column collection before a new one takes it, so only
        /// one manager acts on sort order changes.
        /// </summary>
        void UpdateSortingColumnManager() {
            if(sortingColumnManager != null)
                sortingColumnManager.Columns = null;
            sortingColumnManager = new SingleSortingColumnManager(controller);
            sortingColumnManager.Columns = Columns;
        }
        /// <summary>
        /// After a change of the rows, the selected item keeps its row where it still has one.
        /// </summary>
        void OnControllerDataChanged(object sender, GridDataControllerDataChangedEventArgs e) {
            // Setting the handle re-reads SelectedItem from that row, so if the item no longer
            // maps to a row, the item follows the handle the controller returns.
            if(SelectedItem != null)
                SelectedRowHandle = FindRowByItem(SelectedItem);
            RequestLayout();
        }
        /// <summary>
        /// The item is assigned explicitly as well, because a bindable property raises no change
        /// when the handle is set to the value it already has; this keeps the item in step even
        /// then.
        /// </summary>
        void SelectRow(int rowHandle) {
            SelectedRowHandle = rowHandle;
            SelectedItem = GetRowItem(SelectedRowHandle);
        }
        /// <summary>
        /// The one path by which drawing-only changes reach the renderer: a new layout pass.
        /// </summary>
        void RequestLayout() {
            InvalidateMeasure();
        }

        /// <summary>
        /// Grouped columns count only when ShowGroupedColumns is true. For columns A, B (grouped),
        /// C with it false, index 1 gives C. An index out of range gives null.
        /// </summary>
        public GridColumn GetColumnByVisibleIndex(int visibleIndex) {
            return Columns.Where(c => ShowGroupedColumns || !c.IsGrouped).ElementAtOrDefault(visibleIndex);
        }
        public int FindRowByItem(object item) {
            return controller.FindRowHandle(item);
        }
        /// <summary>
        /// Null when the controller returns no row for the handle, for example for
        /// InvalidRowHandle.
        /// </summary>
        object GetRowItem(int rowHandle) {
            return controller.GetRow(rowHandle, null)?.DataObject;
        }
        object GetCellValue(int rowHandle, string fieldName) {
            return controller.GetRow(rowHandle, null)?.GetFieldValue(fieldName);
        }
        /// <summary>
        /// Walks data row handles 0 to RowCount - 1 and keeps each value once, by default equality,
        /// so prices 18, 31, 18 give [18, 31]. The list is materialised, so later data changes do
        /// not alter it.
        /// </summary>
        internal IEnumerable GetDistinctValues(string fieldName) {
            return Enumerable.Range(0, controller.RowCount).Select(rowHandle => GetCellValue(rowHandle, fieldName)).Distinct().ToList();
        }
        public string GetDisplayText(object value, int rowHandle, string fieldName) {
            // Only the column's DisplayFormat and the value decide the text; a field name with no
            // column passes a null format.
            return DisplayTextHelper.Instance.GetDisplayText(Columns[fieldName]?.DisplayFormat, value);
        }
        /// <summary>
        /// Rows are filtered, sorted, grouped and summed again.
        /// </summary>
        public void RefreshData() {
            controller.Refresh(DataControllerDataChangedType.Reset);
        }
        /// <summary>
        /// Opens an edit of the row, or of a new detached row; null when the source gives no row.
        /// A field name in the cell index makes it the grid's in-place edit of that column.
        /// </summary>
        public EditRowViewModel GetEditRowViewModel(CellIndex cellIndex, bool isNewRow) {
            var viewModel = new EditRowViewModel(this) { CellIndex = cellIndex, IsNewRow = isNewRow };
            viewModel.DataSourceRow = isNewRow ? controller.AddNewRow() : controller.BeginEditRow(cellIndex.RowHandle);
            if(viewModel.DataSourceRow == null) return null;
            foreach(GridColumn column in Columns)
                viewModel.InternalValues.Add(column.FieldName, viewModel.DataSourceRow.GetFieldValue(column.FieldName));
            // With no field name the edit is a standalone editor: IsEditing, EditColumn and the
            // in-place reference stay as they were.
            if(!string.IsNullOrEmpty(cellIndex.FieldName)) {
                inplaceEditViewModel = viewModel;
                IsEditing = true;
                EditColumn = Columns[cellIndex.FieldName];
            }
            return viewModel;
        }
        /// <summary>
        /// Writes the changed values into the row. A value the row refuses becomes that field's
        /// error and the edit stays open; otherwise the edit ends.
        /// </summary>
        public void ApplyEditorResults(EditRowViewModel viewModel) {
            // Rows that are not GridRowData are wrapped over the current unbound source, so
            // unbound fields can be written through the same SetFieldValue path.
            var row = viewModel.DataSourceRow as GridRowData ?? new GridRowData(unboundColumnsDataSource) { InnerRowData = viewModel.DataSourceRow };
            // Only changed fields are written, and the loop keeps going after an error so that
            // every refused field gets its own message. Fields written before a refusal stay
            // written.
            foreach(string fieldName in viewModel.ChangedValues) {
                string error = row.SetFieldValue(fieldName, viewModel.Values[fieldName]);
                if(error != null)
                    viewModel.Errors[fieldName] = error;
            }
            // Returning here leaves the controller edit open and, for an in-place edit, keeps
            // IsEditing and EditColumn set so the user can correct the value.
            if(viewModel.HasErrors()) return;
            if(viewModel.IsNewRow)
                controller.EndEditNewRow(viewModel.DataSourceRow);
            else
                controller.EndEditRow(viewModel.DataSourceRow);
            // A standalone editor ends its controller edit but does not touch the in-place state
            // of a different edit.
            if(viewModel == inplaceEditViewModel) {
                inplaceEditViewModel = null;
                IsEditing = false;
                EditColumn = null;
            }
        }

        /// <summary>
        /// A new items source rebuilds the data source, the generated columns when none exist, and
        /// the initial selection.
        /// </summary>
        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue) {
            ((DataGridView)bindable).SetDataSource(newValue);
        }
        static void OnSortModeChanged(BindableObject bindable, object oldValue, object newValue) {
            ((DataGridView)bindable).UpdateSortingColumnManager();
        }
        /// <summary>
        /// The controller gets the value as given, while ActualFilterString turns null into an
        /// empty string, so readers of it never see null.
        /// </summary>
        static void OnFilterStringChanged(BindableObject bindable, object oldValue, object newValue) {
            var grid = (DataGridView)bindable;
            grid.controller.FilterString = (string)newValue;
            grid.ActualFilterString = (string)newValue ?? string.Empty;
        }
        static void OnGroupsInitiallyExpandedPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            var grid = (DataGridView)bindable;
            grid.controller.GroupsInitiallyExpanded = (bool)newValue;
            grid.RequestLayout();
        }
        /// <summary>
        /// Each change of the flag makes exactly one call: true begins a batch and false ends it. A
        /// bindable property does not fire when set to the value it already holds, so setting true
        /// twice does not nest.
        /// </summary>
        static void OnIsUpdateLockedChanged(BindableObject bindable, object oldValue, object newValue) {
            var grid = (DataGridView)bindable;
            if((bool)newValue)
                grid.controller.BeginUpdate();
            else
                grid.controller.EndUpdate();
        }
        static void OnSelectedRowHandleChanged(BindableObject bindable, object oldValue, object newValue) {
            var grid = (DataGridView)bindable;
            // With selection off, any real handle is pushed back to InvalidRowHandle. The return
            // stops the rejected handle from setting SelectedItem; the reset assignment produces
            // the item for the invalid handle instead.
            if(grid.SelectionMode == SelectionMode.None && (int)newValue != GridDataController.InvalidRowHandle) {
                grid.SelectedRowHandle = GridDataController.InvalidRowHandle;
                return;
            }
            grid.SelectedItem = grid.GetRowItem((int)newValue);
        }
        static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue) {
            var grid = (DataGridView)bindable;
            // A null item clears the selection; any other item is looked up among the current
            // rows.
            grid.SelectedRowHandle = newValue == null ? GridDataController.InvalidRowHandle : grid.FindRowByItem(newValue);
        }
        /// <summary>
        /// Only switching to None acts; other modes keep the current selection.
        /// </summary>
        static void OnSelectionModeChanged(BindableObject bindable, object oldValue, object newValue) {
            if((SelectionMode)newValue == SelectionMode.None)
                ((DataGridView)bindable).SelectedRowHandle = GridDataController.InvalidRowHandle;
        }
        static void OnCustomStyleObjectChanged(BindableObject bindable, object oldValue, object newValue) {
            AttachStyle((DataGridView)bindable, (StyleBase)oldValue, (StyleBase)newValue);
        }
        static void OnCustomSwipeItemStyleObjectChanged(BindableObject bindable, object oldValue, object newValue) {
            AttachStyle((DataGridView)bindable, (StyleBase)oldValue, (StyleBase)newValue);
        }
        /// <summary>
        /// The old style is detached before the new one is attached, so style-change callbacks
        /// through IStyledElement reach only the grid that currently uses the style.
        /// </summary>
        static void AttachStyle(DataGridView grid, StyleBase oldStyle, StyleBase newStyle) {
            if(oldStyle != null)
                oldStyle.StyledElement = null;
            if(newStyle != null)
                newStyle.StyledElement = grid;
            grid.RequestLayout();
        }
        /// <summary>
        /// These handlers change no grid state; their properties only affect drawing, so a new
        /// layout pass is all they need.
        /// </summary>
        static void OnReadOnlyChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnGridStylePropertyChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnReduceHeightToContentChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnRowHeightChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnAllowCascadeUpdateChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnAllowVirtualHorizontalScrollingChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnColumnHeaderHeightChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnIsColumnHeaderVisibleChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnShowGroupedColumnsChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnIsPullToRefreshEnabledChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnPullToRefreshCommandChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnLoadMoreCommandChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnIsLoadMoreEnabledChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnIsRefreshingChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnGroupRowTemplateChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnColumnHeaderContentTemplateChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnTotalSummaryTemplateChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnGroupCaptionTemplateChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnGroupSummaryTemplateChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnScrollBarVisibilityChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnAdvancedColumnLayoutChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnAutoFilterRowHeightChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnShowAutoFilterRowChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnShowFilterIconChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnTotalSummaryHeightChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }
        static void OnTotalSummaryVisibilityChanged(BindableObject bindable, object oldValue, object newValue) { ((DataGridView)bindable).RequestLayout(); }

        #region IGridDataProvider
        /// <summary>
        /// Counts visible rows, group rows included, so callers must check IsGroupRow on each
        /// handle.
        /// </summary>
        int IGridDataProvider.VisibleRowCount { get { return controller.VisibleRowCount; } }
        int IGridDataProvider.GetRowHandle(int visibleIndex) {
            return controller.GetRowHandleByVisibleIndex(visibleIndex);
        }
        bool IGridDataProvider.IsGroupRow(int rowHandle) {
            return controller.IsGroupRow(rowHandle);
        }
        string IGridDataProvider.GetGroupRowText(int rowHandle) {
            IGroupInfo group = controller.GetGroup(rowHandle);
            if(group == null) return null;
            // Gives "Caption: value", for example "Shipped: True". A field with no column
            // concatenates a null caption as empty, giving ": True".
            return Columns[group.FieldName]?.ActualCaption + ": " + group.DisplayText;
        }
        object IGridDataProvider.GetRowItem(int rowHandle) {
            return GetRowItem(rowHandle);
        }
        object IGridDataProvider.GetCellValue(int rowHandle, string fieldName) {
            return GetCellValue(rowHandle, fieldName);
        }
        TotalSummaryData IGridDataProvider.GetTotalSummaryModel(int columnVisibleIndex) {
            return GetTotalSummaryModel(columnVisibleIndex);
        }
        void IGridDataProvider.OnRowTap(int rowHandle) {
            // Selection follows the tap only when selection is enabled, but the tap command runs
            // either way, with the row's item as its parameter.
            if(SelectionMode != SelectionMode.None)
                SelectedRowHandle = rowHandle;
            ExecuteCommand(RowTapCommand, GetRowItem(rowHandle));
        }
        EditRowViewModel IGridDataProvider.OnCellTap(int rowHandle, string fieldName) {
            GridColumn column = Columns[fieldName];
            // No editor when editors are never shown, the field has no column, or the column is
            // read-only; otherwise the tap opens an in-place edit of an existing row.
            if(EditorShowMode == EditorShowMode.Never || column == null || column.ActualIsReadOnly) return null;
            return GetEditRowViewModel(new CellIndex(rowHandle, fieldName), false);
        }
        void IGridDataProvider.OnGroupRowTap(int rowHandle) {
            IGroupInfo group = controller.GetGroup(rowHandle);
            if(!AllowGroupCollapse || group == null) return;
            // Layout is requested only when the collapse or expand call returns true.
            if(group.IsExpanded ? controller.CollapseGroupRow(rowHandle) : controller.ExpandGroupRow(rowHandle))
                RequestLayout();
        }
        void IGridDataProvider.OnHeaderTap(int columnVisibleIndex) {
            GridColumn column = GetColumnByVisibleIndex(columnVisibleIndex);
            if(!AllowSort || column == null) return;
            // Ascending goes to Descending; None and Descending both go to Ascending. A column
            // cycles None, Ascending, Descending, Ascending, and a tap never returns it to None.
            column.SortOrder = column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
        }
        void IGridDataProvider.OnPullToRefresh() {
            if(!IsPullToRefreshEnabled) return;
            // Set before the command runs; nothing here sets it back to false.
            IsRefreshing = true;
            ExecuteCommand(PullToRefreshCommand, null);
        }
        void IGridDataProvider.OnLoadMore() {
            if(IsLoadMoreEnabled)
                ExecuteCommand(LoadMoreCommand, null);
        }
        void IGridDataProvider.OnRowDrop(int rowHandle, int targetRowHandle) {
            // A list counts as sorted when any column has a sort order or is grouped; moving rows
            // there also needs AllowDragDropSortedRows.
            bool isSorted = Columns.Any(c => c.SortOrder != ColumnSortOrder.None || c.IsGrouped);
            if(!AllowDragDropRows || (isSorted && !AllowDragDropSortedRows)) return;
            controller.MoveRow(rowHandle, targetRowHandle, null);
        }
        void IGridDataProvider.OnRowDelete(int rowHandle) {
            if(AllowDeleteRows)
                controller.DeleteRow(rowHandle);
        }
        /// <summary>
        /// A null command is ignored, and CanExecute is asked with the same parameter that Execute
        /// receives.
        /// </summary>
        static void ExecuteCommand(ICommand command, object parameter) {
            if(command != null && command.CanExecute(parameter))
                command.Execute(parameter);
        }
        #endregion

        #region ICellDataProvider
        /// <summary>
        /// The row under in-place edit shows its pending, unsaved values; every other row is read
        /// from the data through its row handle.
        /// </summary>
        object ICellDataProvider.GetValue(string fieldName, int visibleIndex) {
            EditRowViewModel viewModel = GetInplaceEditViewModel(visibleIndex);
            if(viewModel != null)
                return viewModel.Values[fieldName];
            return GetCellValue(controller.GetRowHandleByVisibleIndex(visibleIndex), fieldName);
        }
        string ICellDataProvider.SetValue(string fieldName, int visibleIndex, object value) {
            // For rows not under in-place edit this returns null, which callers read as "no
            // error", and nothing is written.
            return GetInplaceEditViewModel(visibleIndex)?.SetValue(fieldName, value);
        }
        string ICellDataProvider.GetError(string fieldName, int visibleIndex) {
            return GetInplaceEditViewModel(visibleIndex)?.GetError(fieldName);
        }
        /// <summary>
        /// The open in-place edit where it is the row at the visible index; other rows are read
        /// from the rows themselves.
        /// </summary>
        EditRowViewModel GetInplaceEditViewModel(int visibleIndex) {
            // Matches by row handle: the visible index is turned into a handle and compared with
            // the handle the edit was opened for.
            if(inplaceEditViewModel == null || inplaceEditViewModel.CellIndex.RowHandle != controller.GetRowHandleByVisibleIndex(visibleIndex))
                return null;
            return inplaceEditViewModel;
        }
        #endregion

        #region IStyledElement
        /// <summary>
        /// All three style callbacks only need a new layout pass.
        /// </summary>
        void IStyledElement.OnCellStyleChanged() {
            RequestLayout();
        }
        void IStyledElement.OnSwipeItemStyleChanged() {
            RequestLayout();
        }
        void IStyledElement.OnTotalSummaryStyleChanged() {
            RequestLayout();
        }
        #endregion

        /// <summary>
        /// Every property below stores its value in a bindable property; assigning it goes through
        /// SetValue.
        /// </summary>
        public object ItemsSource {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public bool ReduceHeightToContent {
            get { return (bool)GetValue(ReduceHeightToContentProperty); }
            set { SetValue(ReduceHeightToContentProperty, value); }
        }
        public double RowHeight {
            get { return (double)GetValue(RowHeightProperty); }
            set { SetValue(RowHeightProperty, value); }
        }
        public double GroupRowHeight {
            get { return (double)GetValue(GroupRowHeightProperty); }
            set { SetValue(GroupRowHeightProperty, value); }
        }
        public GridSortMode SortMode {
            get { return (GridSortMode)GetValue(SortModeProperty); }
            set { SetValue(SortModeProperty, value); }
        }
        public bool AllowCascadeUpdate {
            get { return (bool)GetValue(AllowCascadeUpdateProperty); }
            set { SetValue(AllowCascadeUpdateProperty, value); }
        }
        public bool AllowCascadeTreeCreation {
            get { return (bool)GetValue(AllowCascadeTreeCreationProperty); }
            set { SetValue(AllowCascadeTreeCreationProperty, value); }
        }
        public bool AllowVirtualHorizontalScrolling {
            get { return (bool)GetValue(AllowVirtualHorizontalScrollingProperty); }
            set { SetValue(AllowVirtualHorizontalScrollingProperty, value); }
        }
        public AutoGenerateColumnsMode AutoGenerateColumnsMode {
            get { return (AutoGenerateColumnsMode)GetValue(AutoGenerateColumnsModeProperty); }
            set { SetValue(AutoGenerateColumnsModeProperty, value); }
        }
        public bool IsReadOnly {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }
        /// <summary>
        /// InvalidRowHandle means no row is selected; group rows have negative handles.
        /// </summary>
        public int SelectedRowHandle {
            get { return (int)GetValue(SelectedRowHandleProperty); }
            set { SetValue(SelectedRowHandleProperty, value); }
        }
        public object SelectedItem {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
        public double ColumnHeaderHeight {
            get { return (double)GetValue(ColumnHeaderHeightProperty); }
            set { SetValue(ColumnHeaderHeightProperty, value); }
        }
        public bool IsColumnHeaderVisible {
            get { return (bool)GetValue(IsColumnHeaderVisibleProperty); }
            set { SetValue(IsColumnHeaderVisibleProperty, value); }
        }
        public bool ShowGroupedColumns {
            get { return (bool)GetValue(ShowGroupedColumnsProperty); }
            set { SetValue(ShowGroupedColumnsProperty, value); }
        }
        public bool IsPullToRefreshEnabled {
            get { return (bool)GetValue(IsPullToRefreshEnabledProperty); }
            set { SetValue(IsPullToRefreshEnabledProperty, value); }
        }
        public ICommand PullToRefreshCommand {
            get { return (ICommand)GetValue(PullToRefreshCommandProperty); }
            set { SetValue(PullToRefreshCommandProperty, value); }
        }
        public ICommand LoadMoreCommand {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }
        public bool IsLoadMoreEnabled {
            get { return (bool)GetValue(IsLoadMoreEnabledProperty); }
            set { SetValue(IsLoadMoreEnabledProperty, value); }
        }
        public bool IsRefreshing {
            get { return (bool)GetValue(IsRefreshingProperty); }
            set { SetValue(IsRefreshingProperty, value); }
        }
        /// <summary>
        /// Toggling this brackets a batch of changes on the controller, as OnIsUpdateLockedChanged
        /// shows.
        /// </summary>
        public bool IsUpdateLocked {
            get { return (bool)GetValue(IsUpdateLockedProperty); }
            set { SetValue(IsUpdateLockedProperty, value); }
        }
        public bool AllowSort {
            get { return (bool)GetValue(AllowSortProperty); }
            set { SetValue(AllowSortProperty, value); }
        }
        public bool AllowGroupCollapse {
            get { return (bool)GetValue(AllowGroupCollapseProperty); }
            set { SetValue(AllowGroupCollapseProperty, value); }
        }
        public ICommand RowTapCommand {
            get { return (ICommand)GetValue(RowTapCommandProperty); }
            set { SetValue(RowTapCommandProperty, value); }
        }
        public SelectionMode SelectionMode {
            get { return (SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }
        public EditorShowMode EditorShowMode {
            get { return (EditorShowMode)GetValue(EditorShowModeProperty); }
            set { SetValue(EditorShowModeProperty, value); }
        }
        public DataTemplate GroupRowTemplate {
            get { return (DataTemplate)GetValue(GroupRowTemplateProperty); }
            set { SetValue(GroupRowTemplateProperty, value); }
        }
        public DataTemplate ColumnHeaderContentTemplate {
            get { return (DataTemplate)GetValue(ColumnHeaderContentTemplateProperty); }
            set { SetValue(ColumnHeaderContentTemplateProperty, value); }
        }
        public FullSwipeMode FullSwipeMode {
            get { return (FullSwipeMode)GetValue(FullSwipeModeProperty); }
            set { SetValue(FullSwipeModeProperty, value); }
        }
        public DataTemplate TotalSummaryTemplate {
            get { return (DataTemplate)GetValue(TotalSummaryTemplateProperty); }
            set { SetValue(TotalSummaryTemplateProperty, value); }
        }
        public DataTemplate GroupCaptionTemplate {
            get { return (DataTemplate)GetValue(GroupCaptionTemplateProperty); }
            set { SetValue(GroupCaptionTemplateProperty, value); }
        }
        public DataTemplate SwipeItemTemplate {
            get { return (DataTemplate)GetValue(SwipeItemTemplateProperty); }
            set { SetValue(SwipeItemTemplateProperty, value); }
        }
        public bool IsVerticalScrollBarVisible {
            get { return (bool)GetValue(IsVerticalScrollBarVisibleProperty); }
            set { SetValue(IsVerticalScrollBarVisibleProperty, value); }
        }
        public bool IsHorizontalScrollBarVisible {
            get { return (bool)GetValue(IsHorizontalScrollBarVisibleProperty); }
            set { SetValue(IsHorizontalScrollBarVisibleProperty, value); }
        }
        /// <summary>
        /// Read-only from outside: the private setter writes through the property key and is used
        /// only by GetEditRowViewModel and ApplyEditorResults.
        /// </summary>
        public bool IsEditing {
            get { return (bool)GetValue(IsEditingProperty); }
            private set { SetValue(IsEditingPropertyKey, value); }
        }
        /// <summary>
        /// The column of the open in-place edit; it is cleared together with IsEditing when that
        /// edit is applied.
        /// </summary>
        public GridColumn EditColumn {
            get { return (GridColumn)GetValue(EditColumnProperty); }
            private set { SetValue(EditColumnPropertyKey, value); }
        }
        public bool AllowInitiallySelectedRow {
            get { return (bool)GetValue(AllowInitiallySelectedRowProperty); }
            set { SetValue(AllowInitiallySelectedRowProperty, value); }
        }
        public bool AllowDeleteRows {
            get { return (bool)GetValue(AllowDeleteRowsProperty); }
            set { SetValue(AllowDeleteRowsProperty, value); }
        }
        public bool AllowResizeColumns {
            get { return (bool)GetValue(AllowResizeColumnsProperty); }
            set { SetValue(AllowResizeColumnsProperty, value); }
        }
        public bool AllowGroup {
            get { return (bool)GetValue(AllowGroupProperty); }
            set { SetValue(AllowGroupProperty, value); }
        }
        public AdvancedColumnLayout AdvancedColumnLayout {
            get { return (AdvancedColumnLayout)GetValue(AdvancedColumnLayoutProperty); }
            set { SetValue(AdvancedColumnLayoutProperty, value); }
        }
        public bool GroupsInitiallyExpanded {
            get { return (bool)GetValue(GroupsInitiallyExpandedProperty); }
            set { SetValue(GroupsInitiallyExpandedProperty, value); }
        }
        public bool AllowDragDropRows {
            get { return (bool)GetValue(AllowDragDropRowsProperty); }
            set { SetValue(AllowDragDropRowsProperty, value); }
        }
        public bool AllowDragDropSortedRows {
            get { return (bool)GetValue(AllowDragDropSortedRowsProperty); }
            set { SetValue(AllowDragDropSortedRowsProperty, value); }
        }
        public DataTemplate RowDragPreviewTemplate {
            get { return (DataTemplate)GetValue(RowDragPreviewTemplateProperty); }
            set { SetValue(RowDragPreviewTemplateProperty, value); }
        }
        /// <summary>
        /// Internal, unlike the drag preview template above it.
        /// </summary>
        internal DataTemplate RowDropPreviewTemplate {
            get { return (DataTemplate)GetValue(RowDropPreviewTemplateProperty); }
            set { SetValue(RowDropPreviewTemplateProperty, value); }
        }
        /// <summary>
        /// Set only by the FilterString change handler, which writes an empty string instead of
        /// null.
        /// </summary>
        public string ActualFilterString {
            get { return (string)GetValue(ActualFilterStringProperty); }
            private set { SetValue(ActualFilterStringPropertyKey, value); }
        }
        public string FilterString {
            get { return (string)GetValue(FilterStringProperty); }
            set { SetValue(FilterStringProperty, value); }
        }
        public double AutoFilterRowHeight {
            get { return (double)GetValue(AutoFilterRowHeightProperty); }
            set { SetValue(AutoFilterRowHeightProperty, value); }
        }
        public bool ShowAutoFilterRow {
            get { return (bool)GetValue(ShowAutoFilterRowProperty); }
            set { SetValue(ShowAutoFilterRowProperty, value); }
        }
        public bool ShowFilterIcon {
            get { return (bool)GetValue(ShowFilterIconProperty); }
            set { SetValue(ShowFilterIconProperty, value); }
        }
        public RestoreCollectionsMode RestoreCollectionsMode {
            get { return (RestoreCollectionsMode)GetValue(RestoreCollectionsModeProperty); }
            set { SetValue(RestoreCollectionsModeProperty, value); }
        }
        public ColumnHeaderStyle ColumnHeaderStyle {
            get { return (ColumnHeaderStyle)GetValue(ColumnHeaderStyleProperty); }
            set { SetValue(ColumnHeaderStyleProperty, value); }
        }
        public CellStyle CellStyle {
            get { return (CellStyle)GetValue(CellStyleProperty); }
            set { SetValue(CellStyleProperty, value); }
        }
        public TotalSummaryStyle TotalSummaryStyle {
            get { return (TotalSummaryStyle)GetValue(TotalSummaryStyleProperty); }
            set { SetValue(TotalSummaryStyleProperty, value); }
        }
        public GroupRowStyle GroupRowStyle {
            get { return (GroupRowStyle)GetValue(GroupRowStyleProperty); }
            set { SetValue(GroupRowStyleProperty, value); }
        }
        public SwipeItemStyle SwipeItemStyle {
            get { return (SwipeItemStyle)GetValue(SwipeItemStyleProperty); }
            set { SetValue(SwipeItemStyleProperty, value); }
        }
        public double FixedColumnSeparatorWidth {
            get { return (double)GetValue(FixedColumnSeparatorWidthProperty); }
            set { SetValue(FixedColumnSeparatorWidthProperty, value); }
        }
        public Thickness BorderThickness {
            get { return (Thickness)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }
        public Color BorderColor {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
        public double VerticalLineThickness {
            get { return (double)GetValue(VerticalLineThicknessProperty); }
            set { SetValue(VerticalLineThicknessProperty, value); }
        }
        public Color IndicatorColor {
            get { return (Color)GetValue(IndicatorColorProperty); }
            set { SetValue(IndicatorColorProperty, value); }
        }
        public Color RowDragPreviewShadowColor {
            get { return (Color)GetValue(RowDragPreviewShadowColorProperty); }
            set { SetValue(RowDragPreviewShadowColorProperty, value); }
        }
        public double TotalSummaryHeight {
            get { return (double)GetValue(TotalSummaryHeightProperty); }
            set { SetValue(TotalSummaryHeightProperty, value); }
        }
        /// <summary>
        /// Changing it only triggers a new layout, through OnTotalSummaryVisibilityChanged.
        /// </summary>
        public VisibilityState TotalSummaryVisibility {
            get { return (VisibilityState)GetValue(TotalSummaryVisibilityProperty); }
            set { SetValue(TotalSummaryVisibilityProperty, value); }
        }
        /// <summary>
        /// Drawing-only template; its change handler just requests a layout.
        /// </summary>
        public DataTemplate GroupSummaryTemplate {
            get { return (DataTemplate)GetValue(GroupSummaryTemplateProperty); }
            set { SetValue(GroupSummaryTemplateProperty, value); }
        }
    }
}
