/*
 * Defines three style types for parts of the grid: column headers, group rows and cells. Each has
 * a constructor that takes a styled element and a parameterless one, and both run
 * ThemeManager.Initialize on the new style, so either way of construction goes through the same
 * theme setup. Each overrides CreateCloneInstance to hand back a blank instance of its own type.
 * CellStyle adds seven bindable color and padding properties and, in AssignProperties, copies them
 * onto another CellStyle before the base copy runs.
 */
using DevExpress.Utils.Serializing;
using DevExpress.XamarinForms.Core.Internal;
using DevExpress.XamarinForms.Core.Themes;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataGrid {
    public class ColumnHeaderStyle : RowStyleBase {
        public ColumnHeaderStyle(IStyledElement styledElement) : base(styledElement) {
            ThemeManager.Initialize(this);
        }
        public ColumnHeaderStyle() {
            ThemeManager.Initialize(this);
        }
        /// <summary>
        /// Returns a blank ColumnHeaderStyle rather than a base type, so a copy made through it
        /// keeps the subclass; like the other two overrides, it copies no values itself.
        /// </summary>
        protected override StyleBase CreateCloneInstance() {
            return new ColumnHeaderStyle();
        }
    }

    public class GroupRowStyle : RowStyleBase {
        public GroupRowStyle(IStyledElement styledElement) : base(styledElement) {
            ThemeManager.Initialize(this);
        }
        public GroupRowStyle() {
            ThemeManager.Initialize(this);
        }
        protected override StyleBase CreateCloneInstance() {
            return new GroupRowStyle();
        }
    }

    public class CellStyle : RowStyleBase {
        /// <summary>
        /// Each bindable property here defaults to two-way binding and passes
        /// OnStylePropertyChanged as its change callback. Colors start at DXColor.Default, and
        /// paddings start at a Thickness of -1 on every side.
        /// </summary>
        public static readonly BindableProperty CheckBoxColorProperty = BindingUtils.Instance.CreateBindableProperty<CellStyle, Color>(o => o.CheckBoxColor, DevExpress.Utils.DXColor.Default, BindingMode.TwoWay, null, OnStylePropertyChanged);
        public static readonly BindableProperty CheckedCheckBoxColorProperty = BindingUtils.Instance.CreateBindableProperty<CellStyle, Color>(o => o.CheckedCheckBoxColor, DevExpress.Utils.DXColor.Default, BindingMode.TwoWay, null, OnStylePropertyChanged);
        public static readonly BindableProperty SelectionColorProperty = BindingUtils.Instance.CreateBindableProperty<CellStyle, Color>(o => o.SelectionColor, DevExpress.Utils.DXColor.Default, BindingMode.TwoWay, null, OnStylePropertyChanged);
        public static readonly BindableProperty SelectionFontColorProperty = BindingUtils.Instance.CreateBindableProperty<CellStyle, Color>(o => o.SelectionFontColor, DevExpress.Utils.DXColor.Default, BindingMode.TwoWay, null, OnStylePropertyChanged);
        public static readonly BindableProperty FilterIconColorProperty = BindingUtils.Instance.CreateBindableProperty<CellStyle, Color>(o => o.FilterIconColor, DevExpress.Utils.DXColor.Default, BindingMode.TwoWay, null, OnStylePropertyChanged);
        public static readonly BindableProperty ImagePaddingProperty = BindingUtils.Instance.CreateBindableProperty<CellStyle, Thickness>(o => o.ImagePadding, new Thickness(-1d), BindingMode.TwoWay, null, OnStylePropertyChanged);
        public static readonly BindableProperty CheckBoxPaddingProperty = BindingUtils.Instance.CreateBindableProperty<CellStyle, Thickness>(o => o.CheckBoxPadding, new Thickness(-1d), BindingMode.TwoWay, null, OnStylePropertyChanged);
        [XtraSerializableProperty]
        public Color CheckBoxColor {
            // The value lives in the BindableObject store; while unset it reads back as the
            // default given to its BindableProperty, and the cast unboxes the stored struct.
            get { return (Color)GetValue(CheckBoxColorProperty); }
            set { SetValue(CheckBoxColorProperty, value); }
        }
        [XtraSerializableProperty]
        public Color CheckedCheckBoxColor {
            get { return (Color)GetValue(CheckedCheckBoxColorProperty); }
            set { SetValue(CheckedCheckBoxColorProperty, value); }
        }
        [XtraSerializableProperty]
        public Color SelectionColor {
            get { return (Color)GetValue(SelectionColorProperty); }
            set { SetValue(SelectionColorProperty, value); }
        }
        [XtraSerializableProperty]
        public Color SelectionFontColor {
            get { return (Color)GetValue(SelectionFontColorProperty); }
            set { SetValue(SelectionFontColorProperty, value); }
        }
        [XtraSerializableProperty]
        public Color FilterIconColor {
            get { return (Color)GetValue(FilterIconColorProperty); }
            set { SetValue(FilterIconColorProperty, value); }
        }
        [XtraSerializableProperty]
        public Thickness ImagePadding {
            get { return (Thickness)GetValue(ImagePaddingProperty); }
            set { SetValue(ImagePaddingProperty, value); }
        }
        [XtraSerializableProperty]
        public Thickness CheckBoxPadding {
            get { return (Thickness)GetValue(CheckBoxPaddingProperty); }
            set { SetValue(CheckBoxPaddingProperty, value); }
        }
        public CellStyle(IStyledElement styledElement) : base(styledElement) {
            ThemeManager.Initialize(this);
        }
        public CellStyle() {
            ThemeManager.Initialize(this);
        }
        protected override StyleBase CreateCloneInstance() {
            return new CellStyle();
        }
        /// <summary>
        /// Copies the seven CellStyle values only when the target is a CellStyle; for any other
        /// target, a GroupRowStyle for example, only the base step runs. Each assignment goes
        /// through SetValue, so the target's change callback runs for every value that differs.
        /// </summary>
        protected override void AssignProperties(StyleBase style) {
            CellStyle cellStyle = style as CellStyle;
            if(cellStyle != null) {
                cellStyle.CheckBoxColor = this.CheckBoxColor;
                cellStyle.CheckedCheckBoxColor = this.CheckedCheckBoxColor;
                cellStyle.SelectionColor = this.SelectionColor;
                cellStyle.SelectionFontColor = this.SelectionFontColor;
                cellStyle.FilterIconColor = this.FilterIconColor;
                cellStyle.ImagePadding = this.ImagePadding;
                cellStyle.CheckBoxPadding = this.CheckBoxPadding;
            }
            // Runs after the CellStyle values and for every target type.
            base.AssignProperties(style);
        }
    }
}
