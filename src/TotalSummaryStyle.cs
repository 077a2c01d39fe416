/*
 * Provides the total summary row style, with theme values applied in both constructors. A style
 * change is reported through OnTotalSummaryStyleChanged on the styled element. A clone starts as a
 * new TotalSummaryStyle.
 */
using DevExpress.XamarinForms.Core.Themes;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataGrid {
    public class TotalSummaryStyle : RowStyleBase{
        public TotalSummaryStyle(IStyledElement styledElement) : base(styledElement) {
            ThemeManager.Initialize(this);
        }
        public TotalSummaryStyle() {
            ThemeManager.Initialize(this);
        }

        protected override void OnStylePropertyChanged() {
            StyledElement?.OnTotalSummaryStyleChanged();
        }
        protected override StyleBase CreateCloneInstance() {
            return new TotalSummaryStyle();
        }
    }
}
