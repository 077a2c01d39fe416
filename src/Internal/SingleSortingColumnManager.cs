/*
 * Keeps sorting to at most one non-grouped column. When a column's sort order or index changes, or
 * a column is prepared, one column is chosen and every other non-grouped column is reset to no
 * sort; the change handlers then regroup and resort the data. Grouped columns are never touched.
 */
using DevExpress.Data;
using DevExpress.XamarinForms.Core.Internal;

namespace DevExpress.XamarinForms.DataGrid.Internal {
    class SingleSortingColumnManager : SortingColumnManager {
        public SingleSortingColumnManager(ISortGroupDataSettings dataController)
            : base(dataController) {
        }

        /// <summary>
        /// Picks the column with the smallest SortIndex other than -1. Because the test uses &lt;=,
        /// a later column wins a tie, so indices 2, 0, 0 select the third column. A winner with no
        /// order is made ascending.
        /// </summary>
        GridColumn FindSortedColumn() {
            if (Columns == null) {
                return null;
            }

            GridColumn sortedColumn = null;
            foreach (GridColumn column in Columns) {
                if (column.SortIndex == -1) {
                    continue;
                }
                if (sortedColumn == null || (sortedColumn != null && column.SortIndex <= sortedColumn.SortIndex)) {
                    sortedColumn = column;
                }
            }
            if (sortedColumn != null && sortedColumn.SortOrder == ColumnSortOrder.None) {
                sortedColumn.SortOrder = ColumnSortOrder.Ascending;
            }
            return sortedColumn;
        }

        void UpdateSortSettings(GridColumn sortedColumn) {
            if (Columns == null) {
                return;
            }
            // IsProcessing stays true while columns are rewritten, so a nested call made during
            // the loop leaves them alone.
            if (!IsProcessing) {
                IsProcessing = true;

                foreach (GridColumn column in Columns) {
                    if (column.IsGrouped) {
                        continue;
                    }
                    // A null sortedColumn clears every non-grouped column.
                    if (column != sortedColumn) {
                        column.SortIndex = -1;
                        column.SortOrder = ColumnSortOrder.None;
                    } else {
                        column.SortIndex = 1;
                    }
                }
                IsProcessing = false;
            }
        }

        /// <summary>
        /// Returns the comparer of the first non-grouped column that has a sort order, or null when
        /// none does.
        /// </summary>
        protected override SortDescriptor<IDataSourceRow> CreateSortComparer() {
            if (Columns != null) {
                foreach (GridColumn column in Columns) {
                    if (column.SortOrder != ColumnSortOrder.None && !column.IsGrouped) {
                        return column.SortComparer;
                    }
                }
            }
            return null;
        }

        protected override void SortOrderChanged(GridColumn sender, ColumnSortOrder sortOrder) {
            UpdateSortSettings(sender);
            GroupAndSortData();
        }
        protected override void SortIndexChanged(GridColumn sender, int sortIndex) {
            GridColumn sortedColumn = FindSortedColumn();
            UpdateSortSettings(sortedColumn);
            GroupAndSortData();
        }
        protected override void PrepareSorting(GridColumn addedColumn) {
            // An added column that already has an order takes priority over columns sorted
            // earlier.
            if (addedColumn != null && addedColumn.SortOrder != ColumnSortOrder.None) {
                UpdateSortSettings(addedColumn);
                return;
            }
            UpdateSortSettings(FindSortedColumn());
        }
    }
}
