/*
 * Holds a swipe item width as a bindable style property, with theme values applied when either
 * constructor runs. A width change goes through StyleBase's change handler. This class turns a
 * style change into a swipe item notification on its styled element, and copies the width when
 * properties are assigned.
 */
using System.Linq.Expressions;
using DevExpress.Utils.Serializing;
using DevExpress.XamarinForms.Core.Internal;
using DevExpress.XamarinForms.Core.Themes;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataGrid {
    public class SwipeItemStyle : StyleBase {
        /// <summary>
        /// Default width is 0.0 with one-way binding, and StyleBase's static handler is registered
        /// as the change callback.
        /// </summary>
        public static readonly BindableProperty WidthProperty = BindingUtils.Instance.CreateBindableProperty(
            (SwipeItemStyle o) => o.Width, 0.0, BindingMode.OneWay,
            null,
            StyleBase.OnStylePropertyChanged,
            null,
            null,
            null);

        [XtraSerializableProperty]
        public double Width {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public SwipeItemStyle(IStyledElement styledElement) : base(styledElement) {
            ThemeManager.Initialize(this);
        }
        public SwipeItemStyle() {
            ThemeManager.Initialize(this);
        }

        /// <summary>
        /// If no styled element is attached, a change notifies nothing.
        /// </summary>
        protected override void OnStylePropertyChanged() {
            StyledElement?.OnSwipeItemStyleChanged();
        }
        protected override StyleBase CreateCloneInstance() {
            return new SwipeItemStyle();
        }

        /// <summary>
        /// Copies Width only when the target is a SwipeItemStyle, then lets the base class copy its
        /// own properties.
        /// </summary>
        protected override void AssignProperties(StyleBase style) {
            if (style is SwipeItemStyle swipeItemStyle) {
                swipeItemStyle.Width = Width;
            }
            base.AssignProperties(style);
        }
    }
}
