/*
 * These XAML markup extensions supply a default font size that depends on the platform and device
 * idiom. On iOS the value is a named size converted by FontSizeConverter, and on other platforms
 * it is a plain double. The base class picks the phone or tablet size from the idiom. Each
 * subclass uses one fixed size whatever the idiom: the tablet size for the edit form and the phone
 * size for edit form errors.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DevExpress.XamarinForms.DataGrid.Themes {
    public class FontSizeDefaultValueExtension : IMarkupExtension {
        protected static readonly FontSizeConverter FontSizeConverter = new FontSizeConverter();
        protected const string IOSDefaultPhoneFontSize = "Micro";
        protected const string IOSDefaultTabletFontSize = "Small";
        protected const double AndroidDefaultPhoneFontSize = 12;
        protected const double AndroidDefaultTabletFontSize = 14;
        public object ProvideValue(IServiceProvider serviceProvider) {
            // Any platform other than iOS, not only Android, takes the AndroidFontSize branch, so
            // a tablet there gets 14.
            return Device.RuntimePlatform == Device.iOS ? IOSFontSize : AndroidFontSize;
        }
        protected virtual object IOSFontSize {
            get {
                return FontSizeConverter.ConvertFromInvariantString(IsTablet ? IOSDefaultTabletFontSize : IOSDefaultPhoneFontSize);
            }
        }
        /// <summary>
        /// Returns a boxed double, while IOSFontSize returns whatever the converter yields.
        /// </summary>
        protected virtual object AndroidFontSize { get { return IsTablet ? AndroidDefaultTabletFontSize : AndroidDefaultPhoneFontSize; } }
        bool IsTablet { get { return Device.Idiom == TargetIdiom.Tablet; } }
    }

    public class EditFormFontSizeDefaultValueExtension : FontSizeDefaultValueExtension {
        protected override object IOSFontSize { get { return FontSizeConverter.ConvertFromInvariantString(IOSDefaultTabletFontSize); } }
        protected override object AndroidFontSize { get { return AndroidDefaultTabletFontSize; } }
    }

    public class EditFormErrorFontSizeDefaultValueExtension : FontSizeDefaultValueExtension {
        protected override object IOSFontSize { get { return FontSizeConverter.ConvertFromInvariantString(IOSDefaultPhoneFontSize); } }
        protected override object AndroidFontSize { get { return AndroidDefaultPhoneFontSize; } }
    }
}
