/*
 * Keeps a data controller's group and sort settings in line with a collection of grid columns.
 * Setting Columns moves the collection-changed handler and each column's property-changed handler
 * from the old collection to the new one, then calls PrepareSorting and pushes groups and sort to
 * the controller. Columns added later get the handler and a PrepareSorting call of their own. A
 * change to a column's sort order or sort index goes to the abstract hooks a subclass implements,
 * while a change to grouping or group interval rebuilds the groups at once.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data;
using DevExpress.XamarinForms.Core.Internal;

namespace DevExpress.XamarinForms.DataGrid.Internal {
    /// <summary>
    /// Hears the columns' sort and group changes and hands the resulting groups and sort to the
    /// data controller. Changes it makes itself while IsProcessing are not heard again.
    /// </summary>
    abstract class SortingColumnManager {
        readonly ISortGroupDataSettings dataController;
        GridColumnCollection columns;
        protected SortingColumnManager(ISortGroupDataSettings dataController) {
            this.dataController = dataController;
        }
        protected bool IsProcessing { get; set; }
        public GridColumnCollection Columns {
            get { return columns; }
            set {
                if(columns != null) {
                    columns.CollectionChanged -= OnColumnsCollectionChanged;
                    foreach(GridColumn column in columns)
                        column.PropertyChanged -= OnColumnPropertyChanged;
                }
                columns = value;
                if(columns != null) {
                    columns.CollectionChanged += OnColumnsCollectionChanged;
                    foreach(GridColumn column in columns)
                        column.PropertyChanged += OnColumnPropertyChanged;
                }
                // PrepareSorting gets null here, since the whole collection is new;
                // OnColumnsCollectionChanged passes each added column instead. With a null
                // collection GroupAndSortData returns at once, so the controller keeps its old
                // settings.
                PrepareSorting(null);
                GroupAndSortData();
            }
        }
        protected abstract SortDescriptor<IDataSourceRow> CreateSortComparer();
        protected abstract void SortOrderChanged(GridColumn sender, ColumnSortOrder sortOrder);
        protected abstract void SortIndexChanged(GridColumn sender, int sortIndex);
        protected abstract void PrepareSorting(GridColumn addedColumn);

        /// <summary>
        /// Grouped columns nest in the order they stand in Columns.
        /// </summary>
        public void GroupAndSortData() {
            if(Columns == null) return;
            // Example: with columns A (grouped), B and C (grouped), groups is [A.SortComparer,
            // C.SortComparer], and the sort comes from CreateSortComparer.
            IList<SortDescriptor<IDataSourceRow>> groups = Columns.Where(c => c.IsGrouped).Select(c => c.SortComparer).ToList();
            dataController.SetSortGroup(groups, CreateSortComparer());
        }
        void OnColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // A Reset carries null item lists, so it changes no handlers here and only regroups.
            foreach(GridColumn column in e.OldItems ?? new GridColumn[0])
                column.PropertyChanged -= OnColumnPropertyChanged;
            foreach(GridColumn column in e.NewItems ?? new GridColumn[0]) {
                column.PropertyChanged += OnColumnPropertyChanged;
                PrepareSorting(column);
            }
            GroupAndSortData();
        }
        void OnColumnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if(IsProcessing) return;
            var column = (GridColumn)sender;
            switch(e.PropertyName) {
                case nameof(GridColumn.SortOrder):
                    SortOrderChanged(column, column.SortOrder);
                    break;
                case nameof(GridColumn.SortIndex):
                    SortIndexChanged(column, column.SortIndex);
                    break;
                case nameof(GridColumn.IsGrouped):
                case nameof(GridColumn.GroupInterval):
                    GroupAndSortData();
                    break;
            }
        }
    }
}
