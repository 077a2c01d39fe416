using System;
using System.Globalization;
using DevExpress.XamarinForms.Core.Internal;

namespace DevExpress.XamarinForms.DataGrid.Internal {
    public class DisplayTextHelper {
        public static DisplayTextHelper Instance { get; } = new DisplayTextHelper();
        DisplayTextHelper() { }
        /// <summary>
        /// A format with a placeholder ("{0:N2} kg") goes through string.Format; a bare one ("N2")
        /// is the value's own format string. Null gives an empty text.
        /// </summary>
        public string GetDisplayText(string displayFormat, object value) {
            if(value == null) return string.Empty;
            if(string.IsNullOrEmpty(displayFormat)) return Convert.ToString(value, CultureInfo.CurrentCulture);
            if(displayFormat.Contains("{")) return string.Format(CultureInfo.CurrentCulture, displayFormat, value);
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(displayFormat, CultureInfo.CurrentCulture) : value.ToString();
        }
        public string GetTotalSummaryString(string displayFormat, DataSummary summary, object value) {
            return summary.SummaryType + ": " + GetDisplayText(displayFormat, value);
        }
    }
}
