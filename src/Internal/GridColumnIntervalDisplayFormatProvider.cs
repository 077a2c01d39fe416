/*
 * Supplies the grid's interval-grouping display text. A lazily created single instance reads each
 * month, quarter, year and Outlook-interval format from GridLocalizer on every access, with
 * nothing cached here, and hands value formatting to DisplayTextHelper.Instance.
 */
using DevExpress.XamarinForms.Core.Internal;
using DevExpress.XamarinForms.DataGrid.Localization;
using System.Text;

namespace DevExpress.XamarinForms.DataGrid.Internal {
    class GridColumnIntervalDisplayFormatProvider : IColumnIntervalDisplayFormatProvider {
        static GridColumnIntervalDisplayFormatProvider instance;
        /// <summary>
        /// Created on first read and reused afterwards; the private constructor leaves this
        /// property as the only way to get an instance.
        /// </summary>
        public static GridColumnIntervalDisplayFormatProvider Instance {
            get {
                if(instance == null) {
                    instance = new GridColumnIntervalDisplayFormatProvider();
                }
                return instance;
            }
        }
        GridColumnIntervalDisplayFormatProvider() { }
        public string GroupIntervalMonthDisplayFormat { get { return GridLocalizer.GetString(GridStringId.GroupIntervalMonthDisplayFormat); } }
        public string GroupIntervalQuarterDisplayFormat { get { return GridLocalizer.GetString(GridStringId.GroupIntervalQuarterDisplayFormat); } }
        public string GroupIntervalYearDisplayFormat { get { return GridLocalizer.GetString(GridStringId.GroupIntervalYearDisplayFormat); } }
        public string OutlookIntervals { get { return GridLocalizer.GetString(GridStringId.GridOutlookIntervals); } }
        /// <summary>
        /// Formatting is entirely delegated, so any of the localized formats above can be passed in
        /// as displayFormat.
        /// </summary>
        public string GetDisplayText(string displayFormat, object value) {
            return DisplayTextHelper.Instance.GetDisplayText(displayFormat, value);
        }
    }
}
