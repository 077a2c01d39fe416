/*
 * Builds the text for a grid column's total summary. It finds the column at a visible index and
 * gathers every total summary whose field name matches that column's. Each value is formatted with
 * the column's display format, and the results are joined one per line.
 */
using System.Collections.Generic;
using DevExpress.XamarinForms.DataGrid.Internal;

namespace DevExpress.XamarinForms.DataGrid {
    public partial class DataGridView {
        /// <summary>
        /// An index that resolves to no column yields a TotalSummaryData with neither Column nor
        /// Summary set.
        /// </summary>
        internal TotalSummaryData GetTotalSummaryModel(int columnVisibleIndex) {
            TotalSummaryData totalSummaryData = new TotalSummaryData();
            GridColumn column = this.GetColumnByVisibleIndex(columnVisibleIndex);
            if (column == null) return totalSummaryData;
            totalSummaryData.Column = column;
            System.Text.StringBuilder summaryString = new System.Text.StringBuilder();
            List<string> totalSummaries = GetTotalSummariesCollection(column);
            int count = totalSummaries.Count;
            for (int i = 0; i < count; i++) {
                summaryString.Append(totalSummaries[i]);
                // A line break goes only between entries, so two summaries give "A", a line break,
                // then "B", with no trailing break.
                if(i < count - 1) {
                    summaryString.AppendLine();
                }
            }
            totalSummaryData.Summary = summaryString.ToString();
            return totalSummaryData;
        }
        List<string> GetTotalSummariesCollection(GridColumn column) {
            List<string> totalSummariesCollection = new List<string>();
            if (column == null) return totalSummariesCollection;
            List<GridColumnSummary> summariesForColumn = GetTotalSummaryForColumn(column);
            if (summariesForColumn == null || summariesForColumn.Count == 0) return totalSummariesCollection;
            foreach (GridColumnSummary cs in summariesForColumn) {
                Core.Internal.DataSummary dataSummary = cs.GetDataSummary();
                totalSummariesCollection.Add(DisplayTextHelper.Instance.GetTotalSummaryString(column.DisplayFormat, dataSummary, dataSummary.GetSummaryValue()));
            }
            return totalSummariesCollection;
        }
        List<GridColumnSummary> GetTotalSummaryForColumn(GridColumn column) {
            List<GridColumnSummary> totalSummaryItems = new List<GridColumnSummary>();
            // Matching uses exact field-name equality, so several summaries on one field all
            // appear, in TotalSummaries order.
            if (TotalSummaries == null || column == null) return totalSummaryItems;
            string name = column.FieldName;
            foreach (GridColumnSummary summary in TotalSummaries) {
                if (summary.FieldName == name) totalSummaryItems.Add(summary);
            }
            return totalSummaryItems;
        }
    }
}
