namespace DevExpress.XamarinForms.DataGrid.Localization {
    public enum GridStringId {
        GroupIntervalMonthDisplayFormat,
        GroupIntervalQuarterDisplayFormat,
        GroupIntervalYearDisplayFormat,
        GridOutlookIntervals
    }
    public static class GridLocalizer {
        /// <summary>
        /// The quarter format takes the quarter number and the year. The outlook intervals are the
        /// names of the date ranges, oldest first, separated by semicolons.
        /// </summary>
        public static string GetString(GridStringId id) {
            switch(id) {
                case GridStringId.GroupIntervalMonthDisplayFormat: return "{0:MMMM yyyy}";
                case GridStringId.GroupIntervalQuarterDisplayFormat: return "Q{0} {1}";
                case GridStringId.GroupIntervalYearDisplayFormat: return "{0:yyyy}";
                default: return "Older;Last Month;Earlier this Month;Last Week;Earlier this Week;Yesterday;Today;Tomorrow;Later this Week;Next Week;Later this Month;Next Month;Beyond Next Month";
            }
        }
    }
}
