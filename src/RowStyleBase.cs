/*
 * Adds row-level border colour, bottom border colour, horizontal line thickness and padding to the
 * shared grid style base as bindable properties. Each property registers the base's static change
 * callback, which routes every change to the override here. That override tells the attached
 * styled element that its cell style changed. Cloning runs through AssignProperties: the row
 * values are copied first, then the base copies the common font and background values.
 */
using DevExpress.Utils.Serializing;
using DevExpress.XamarinForms.Core.Internal;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataGrid {
    public abstract class RowStyleBase : StyleBase {
        public static readonly BindableProperty BorderColorProperty = BindingUtils.Instance.CreateBindableProperty<RowStyleBase, Color>(o => o.BorderColor, DevExpress.Utils.DXColor.Default, BindingMode.TwoWay, null, OnStylePropertyChanged);
        public static readonly BindableProperty BottomBorderColorProperty = BindingUtils.Instance.CreateBindableProperty<RowStyleBase, Color>(o => o.BottomBorderColor, DevExpress.Utils.DXColor.Default, BindingMode.TwoWay, null, OnStylePropertyChanged);
        public static readonly BindableProperty HorizontalLineThicknessProperty = BindingUtils.Instance.CreateBindableProperty<RowStyleBase, double>(o => o.HorizontalLineThickness, 0d, BindingMode.TwoWay, null, OnStylePropertyChanged);
        public static readonly BindableProperty PaddingProperty = BindingUtils.Instance.CreateBindableProperty<RowStyleBase, Thickness>(o => o.Padding, new Thickness(-1d), BindingMode.TwoWay, null, OnStylePropertyChanged);
        [XtraSerializableProperty]
        public Color BorderColor {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
        [XtraSerializableProperty]
        public Color BottomBorderColor {
            get { return (Color)GetValue(BottomBorderColorProperty); }
            set { SetValue(BottomBorderColorProperty, value); }
        }
        [XtraSerializableProperty]
        public double HorizontalLineThickness {
            get { return (double)GetValue(HorizontalLineThicknessProperty); }
            set { SetValue(HorizontalLineThicknessProperty, value); }
        }
        [XtraSerializableProperty]
        public Thickness Padding {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }
        public RowStyleBase(IStyledElement styledElement) : base(styledElement) { }
        public RowStyleBase() { }
        /// <summary>
        /// Reached through the base class's static callback for any of the ten style properties of
        /// a row style. When StyledElement is null, as after the parameterless constructor, the
        /// change notifies nothing.
        /// </summary>
        protected override void OnStylePropertyChanged() {
            StyledElement?.OnCellStyleChanged();
        }
        /// <summary>
        /// Row values are copied only when the target is itself a RowStyleBase. For any other
        /// StyleBase target, or null, the cast gives null and only the base step runs, and that
        /// step returns at once on null.
        /// </summary>
        protected override void AssignProperties(StyleBase style) {
            RowStyleBase rowStyle = style as RowStyleBase;
            if(rowStyle != null) {
                rowStyle.BorderColor = this.BorderColor;
                rowStyle.BottomBorderColor = this.BottomBorderColor;
                rowStyle.HorizontalLineThickness = this.HorizontalLineThickness;
                rowStyle.Padding = this.Padding;
            }
            base.AssignProperties(style);
        }
    }
}
