// Stand-in for the vendor's shared data enums (DevExpress.Data) that the grid imports.
namespace DevExpress.Data {
    public enum ColumnSortOrder {
        None,
        Ascending,
        Descending
    }
    public enum ColumnSortMode {
        Default,
        Value,
        DisplayText
    }
    public enum ColumnGroupInterval {
        Value,
        DateMonth,
        DateQuarter,
        DateYear,
        DateRange
    }
}
