/*
 * Small types shared by the grid, its editors and its styles: a cell address made of a row handle
 * and a field name, an observable cell value, a column/summary-text pair for the footer, and the
 * interfaces editors read through and styles call back on.
 */
using DevExpress.XamarinForms.DataGrid.Internal;

namespace DevExpress.XamarinForms.DataGrid {
    /// <summary>
    /// Immutable: both parts are set only by the constructor.
    /// </summary>
    public struct CellIndex {
        public CellIndex(int rowHandle, string fieldName) {
            RowHandle = rowHandle;
            FieldName = fieldName;
        }
        public int RowHandle { get; }
        public string FieldName { get; }
    }
    public class CellData : NotificationObject {
        object value;
        public CellIndex Index { get; set; }
        public object Item { get; set; }
        public bool IsValueChanged { get; set; }
        public object Value {
            get { return value; }
            // Notifies on every assignment, even when the new value equals the old one.
            set {
                this.value = value;
                OnPropertyChanged();
            }
        }
    }
    public class TotalSummaryData {
        public GridColumn Column { get; set; }
        public string Summary { get; set; }
    }
    /// <summary>
    /// What an editor reads and writes: SetValue gives back the validation error, or null.
    /// </summary>
    public interface ICellDataProvider {
        /// <summary>
        /// Indexed by visible index and field name, not by row handle.
        /// </summary>
        object GetValue(string fieldName, int visibleIndex);
        string SetValue(string fieldName, int visibleIndex, object value);
        string GetError(string fieldName, int visibleIndex);
    }
    public interface IStyledElement {
        void OnCellStyleChanged();
        void OnSwipeItemStyleChanged();
        void OnTotalSummaryStyleChanged();
    }
}
