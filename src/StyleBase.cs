/*
 * Holds the font, text decoration and background settings shared by data grid styles as bindable
 * properties, and defines how a style is notified of changes and cloned. Every property registers
 * one static callback, which casts the sender to StyleBase and calls the abstract per-instance
 * OnStylePropertyChanged, so each subclass decides whom to notify. Clone asks the subclass for a
 * blank instance, then fills it through the virtual AssignProperties chain. In that chain each
 * subclass copies its own fields and then calls the base.
 */
using System.ComponentModel;
using DevExpress.Utils.Serializing;
using DevExpress.XamarinForms.Core.Internal;
using DevExpress.XamarinForms.Core.Themes;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataGrid {
    public abstract class StyleBase : Element, IThemeElement {
        public static readonly BindableProperty BackgroundColorProperty = BindingUtils.Instance.CreateBindableProperty<StyleBase, Color>(o => o.BackgroundColor, DevExpress.Utils.DXColor.Default, BindingMode.TwoWay, null, OnStylePropertyChanged);
        public static readonly BindableProperty FontColorProperty = BindingUtils.Instance.CreateBindableProperty<StyleBase, Color>(o => o.FontColor, DevExpress.Utils.DXColor.Default, BindingMode.TwoWay, null, OnStylePropertyChanged);
        public static readonly BindableProperty FontSizeProperty = BindingUtils.Instance.CreateBindableProperty<StyleBase, double>(o => o.FontSize, 0, BindingMode.TwoWay, null, OnStylePropertyChanged);
        public static readonly BindableProperty FontFamilyProperty = BindingUtils.Instance.CreateBindableProperty<StyleBase, string>(o => o.FontFamily, string.Empty, BindingMode.TwoWay, null, OnStylePropertyChanged);
        public static readonly BindableProperty FontAttributesProperty = BindingUtils.Instance.CreateBindableProperty<StyleBase, FontAttributes>(o => o.FontAttributes, FontAttributes.None, BindingMode.TwoWay, null, OnStylePropertyChanged);
        public static readonly BindableProperty TextDecorationsProperty = BindingUtils.Instance.CreateBindableProperty<StyleBase, TextDecorations>(o => o.TextDecorations, TextDecorations.None, BindingMode.TwoWay, null, OnStylePropertyChanged);

        protected abstract void OnStylePropertyChanged();
        protected abstract StyleBase CreateCloneInstance();

        /// <summary>
        /// A plain property rather than a bindable one, so setting it fires no callback.
        /// AssignProperties does not copy it, so a clone keeps whatever element CreateCloneInstance
        /// gave it.
        /// </summary>
        public IStyledElement StyledElement { get; set; }

        /// <summary>
        /// Shared by the properties of this class and of the row subclass. The cast holds because
        /// each of these properties is declared on a StyleBase type.
        /// </summary>
        protected static void OnStylePropertyChanged(BindableObject obj, object oldValue, object newValue) {
            ((StyleBase)obj).OnStylePropertyChanged();
        }
        [XtraSerializableProperty]
        public Color BackgroundColor {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }
        [XtraSerializableProperty]
        public Color FontColor {
            get { return (Color)GetValue(FontColorProperty); }
            set { SetValue(FontColorProperty, value); }
        }
        /// <summary>
        /// The type converter lets markup give FontSize as text, which FontSizeConverter turns into
        /// a double. The stored default is 0.
        /// </summary>
        [XtraSerializableProperty, Xamarin.Forms.TypeConverter(typeof(FontSizeConverter))]
        public double FontSize {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }
        [XtraSerializableProperty]
        public string FontFamily {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }
        [XtraSerializableProperty]
        public FontAttributes FontAttributes {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }
        [XtraSerializableProperty]
        public TextDecorations TextDecorations {
            get { return (TextDecorations)GetValue(TextDecorationsProperty); }
            set { SetValue(TextDecorationsProperty, value); }
        }

        protected StyleBase(IStyledElement styledElement) {
            this.StyledElement = styledElement;
        }
        protected StyleBase() {
            StyledElement = null;
        }

        /// <summary>
        /// The instance must exist before AssignProperties writes into it. Each write on the copy
        /// goes through the copy's own property callbacks, so if the copy already has a
        /// StyledElement, that element can be notified during cloning.
        /// </summary>
        internal StyleBase Clone() {
            StyleBase copy = CreateCloneInstance();
            AssignProperties(copy);
            return copy;
        }
        /// <summary>
        /// A null target makes this return without copying anything. The six values are copied by
        /// plain assignment, so the copy's FontFamily refers to the same string.
        /// </summary>
        protected virtual void AssignProperties(StyleBase style) {
            if(style == null) return;
            style.BackgroundColor = this.BackgroundColor;
            style.FontColor = this.FontColor;
            style.FontSize = this.FontSize;
            style.FontFamily = this.FontFamily;
            style.FontAttributes = this.FontAttributes;
            style.TextDecorations = this.TextDecorations;
        }
    }
}
