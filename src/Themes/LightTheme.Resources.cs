/*
 * Builds the data grid's light color scheme as one resource dictionary. It holds keyed colors,
 * thicknesses and font names, plus implicit styles for the header, cell, total summary, group row,
 * grid view, edit form and swipe items, and their setters point back at those keys.
 * InitializeComponent chooses between the runtime paths and InitializeComponentStatic, which fills
 * the dictionary in code. Most setters use DynamicResource, so an app can override one key in a
 * nearer dictionary and every style naming that key follows it. Font sizes and font attributes are
 * fixed once, when the styles are built.
 */
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DevExpress.XamarinForms.DataGrid.Themes {
    public partial class LightTheme : ResourceDictionary {
        /// <summary>
        /// Tries two runtime paths before the code path. The first needs an enabled ResourceLoader
        /// that reports content for "Themes/LightTheme.xaml" in this type's assembly. The second
        /// needs a XamlFileProvider that returns non-null for this type. Both hand off to
        /// __InitComponentRuntime, and only when neither holds does InitializeComponentStatic run.
        /// Call this once per instance: a second static fill adds the same keys again, and
        /// ResourceDictionary.Add throws on a duplicate key.
        /// </summary>
        void InitializeComponent() {
            if(global::Xamarin.Forms.Internals.ResourceLoader.IsEnabled && global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery { AssemblyName = typeof(LightTheme).GetTypeInfo().Assembly.GetName(), ResourcePath = "Themes/LightTheme.xaml", Instance = this })) {
                __InitComponentRuntime();
            } else if(global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null) {
                __InitComponentRuntime();
            } else {
                this.InitializeComponentStatic();
            }
        }

        /// <summary>
        /// Resolves a markup extension at once with a null service provider, so any extension
        /// passed here must not need one. The setter then stores the plain result, not a binding.
        /// </summary>
        static object DefaultValue(IMarkupExtension extension) {
            return extension.ProvideValue(null);
        }

        /// <summary>
        /// Parses the invariant string "None" through the library's FontAttributesConverter, giving
        /// the value with neither bold nor italic. The header, cell, total summary, group row and
        /// swipe styles all start their text from it.
        /// </summary>
        static object NoFontAttributes() {
            return new FontAttributesConverter().ConvertFromInvariantString("None");
        }

        /// <summary>
        /// For each group, adds the keyed values first and then the style that refers to them. The
        /// style is added without a key, which makes it an implicit style for its target type
        /// within this dictionary's scope. DynamicResource setters look their key up when the style
        /// is applied, so a key absent from every dictionary in scope does not fail here.
        /// </summary>
        void InitializeComponentStatic() {
            // Color takes red, green, blue and alpha from 0 to 1, so (1, 1, 1, 1) is opaque white.
            // The header, cell, total summary and group row all use the same border value, but
            // under four separate keys, so overriding one key leaves the other three as they are.
            this.Add("GridHeaderBackgroundColor", new Color(1d, 1d, 1d, 1d));
            this.Add("GridHeaderBorderColor", new Color(0.843137264251709, 0.8627451062202454, 0.8941176533699036, 1d));
            this.Add("GridHeaderHorizontalLineThickness", 1d);
            this.Add("GridHeaderFontColor", new Color(0.3960784375667572, 0.4117647111415863, 0.4313725531101227, 1d));
            this.Add("GridHeaderFontFamily", "Helvetica Neue");
            // Padding is an OnIdiom value, and Thickness takes left, top, right and bottom. A
            // phone gets 14 on the sides and 21 above and below; a tablet gets 15 and 25. Font
            // size comes from FontSizeDefaultValueExtension through DefaultValue, evaluated once
            // here.
            this.Add(new Style(typeof(ColumnHeaderStyle)) {
                Setters = {
                    new Setter { Property = StyleBase.BackgroundColorProperty, Value = new DynamicResource("GridHeaderBackgroundColor") },
                    new Setter { Property = RowStyleBase.BorderColorProperty, Value = new DynamicResource("GridHeaderBorderColor") },
                    new Setter { Property = RowStyleBase.HorizontalLineThicknessProperty, Value = new DynamicResource("GridHeaderHorizontalLineThickness") },
                    new Setter { Property = StyleBase.FontSizeProperty, Value = DefaultValue(new FontSizeDefaultValueExtension()) },
                    new Setter { Property = StyleBase.FontColorProperty, Value = new DynamicResource("GridHeaderFontColor") },
                    new Setter { Property = StyleBase.FontFamilyProperty, Value = new DynamicResource("GridHeaderFontFamily") },
                    new Setter { Property = StyleBase.FontAttributesProperty, Value = NoFontAttributes() },
                    new Setter { Property = RowStyleBase.PaddingProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(14d, 21d, 14d, 21d), Tablet = new Thickness(15d, 25d, 15d, 25d) } }
                }
            });

            // The cell group has more keys than the other row groups: checkbox, selection and
            // filter-icon colors that only CellStyle setters read among the row styles. The
            // checkbox pair is also read by the edit form style below.
            this.Add("GridCellBackgroundColor", new Color(1d, 1d, 1d, 1d));
            this.Add("GridCellBorderColor", new Color(0.843137264251709, 0.8627451062202454, 0.8941176533699036, 1d));
            // The selection font color has the same value as GridCellFontColor, so selected text
            // keeps its color unless one of the two keys is overridden.
            this.Add("GridCellSelectionColor", new Color(0.9019607901573181, 0.95686274766922, 1d, 1d));
            this.Add("GridCellSelectionFontColor", new Color(0.33725491166114807, 0.3450980484485626, 0.3607843220233917, 1d));
            this.Add("GridCellHorizontalLineThickness", 1d);
            this.Add("GridCellCheckBoxColor", new Color(0.615686297416687, 0.5960784554481506, 0.5960784554481506, 1d));
            this.Add("GridCellCheckedCheckBoxColor", new Color(0.3176470696926117, 0.529411792755127, 0.9843137264251709, 1d));
            this.Add("GridCellFontColor", new Color(0.33725491166114807, 0.3450980484485626, 0.3607843220233917, 1d));
            this.Add("GridFilterIconColor", new Color(0.7607843279838562, 0.7607843279838562, 0.7607843279838562, 1d));
            this.Add("GridCellFontFamily", "Helvetica Neue");
            // Vertical padding here is 20 on phone and 24 on tablet, one less than the header.
            // Image padding is uniform: 4 on phone, 8 on tablet. CheckBoxPadding nests OnPlatform
            // inside OnIdiom. Assigning an OnPlatform<Thickness> to the Thickness-typed Phone and
            // Tablet members converts it at once through its implicit operator. The platform is
            // therefore picked when this method runs, and only the idiom choice stays in the
            // setter. An Android tablet gets left 15, top 21, right 15, bottom 22.
            this.Add(new Style(typeof(CellStyle)) {
                Setters = {
                    new Setter { Property = StyleBase.BackgroundColorProperty, Value = new DynamicResource("GridCellBackgroundColor") },
                    new Setter { Property = RowStyleBase.BorderColorProperty, Value = new DynamicResource("GridCellBorderColor") },
                    new Setter { Property = CellStyle.CheckBoxColorProperty, Value = new DynamicResource("GridCellCheckBoxColor") },
                    new Setter { Property = CellStyle.CheckedCheckBoxColorProperty, Value = new DynamicResource("GridCellCheckedCheckBoxColor") },
                    new Setter { Property = CellStyle.SelectionColorProperty, Value = new DynamicResource("GridCellSelectionColor") },
                    new Setter { Property = CellStyle.SelectionFontColorProperty, Value = new DynamicResource("GridCellSelectionFontColor") },
                    new Setter { Property = RowStyleBase.HorizontalLineThicknessProperty, Value = new DynamicResource("GridCellHorizontalLineThickness") },
                    new Setter { Property = StyleBase.FontSizeProperty, Value = DefaultValue(new FontSizeDefaultValueExtension()) },
                    new Setter { Property = StyleBase.FontColorProperty, Value = new DynamicResource("GridCellFontColor") },
                    new Setter { Property = StyleBase.FontFamilyProperty, Value = new DynamicResource("GridCellFontFamily") },
                    new Setter { Property = StyleBase.FontAttributesProperty, Value = NoFontAttributes() },
                    new Setter { Property = CellStyle.FilterIconColorProperty, Value = new DynamicResource("GridFilterIconColor") },
                    new Setter { Property = RowStyleBase.PaddingProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(14d, 20d, 14d, 20d), Tablet = new Thickness(15d, 24d, 15d, 24d) } },
                    new Setter { Property = CellStyle.ImagePaddingProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(4d), Tablet = new Thickness(8d) } },
                    new Setter {
                        Property = CellStyle.CheckBoxPaddingProperty,
                        Value = new OnIdiom<Thickness> {
                            Phone = new OnPlatform<Thickness> { iOS = new Thickness(14d, 15d, 14d, 15d), Android = new Thickness(14d, 16d, 14d, 16d) },
                            Tablet = new OnPlatform<Thickness> { iOS = new Thickness(15d, 20d, 15d, 20d), Android = new Thickness(15d, 21d, 15d, 22d) }
                        }
                    }
                }
            });

            // The total summary's border and font color values match the cell ones, and its
            // padding in the style below matches CellStyle's on both idioms.
            this.Add("GridTotalSummaryBackgroundColor", new Color(1d, 1d, 1d, 1d));
            this.Add("GridTotalSummaryBorderColor", new Color(0.843137264251709, 0.8627451062202454, 0.8941176533699036, 1d));
            this.Add("GridTotalSummaryHorizontalLineThickness", 1d);
            this.Add("GridTotalSummaryFontColor", new Color(0.33725491166114807, 0.3450980484485626, 0.3607843220233917, 1d));
            this.Add("GridTotalSummaryFontFamily", "Helvetica Neue");
            // Uses the same setter properties as the header style, so a total-summary row and a
            // header differ only in their keyed values and padding.
            this.Add(new Style(typeof(TotalSummaryStyle)) {
                Setters = {
                    new Setter { Property = StyleBase.BackgroundColorProperty, Value = new DynamicResource("GridTotalSummaryBackgroundColor") },
                    new Setter { Property = RowStyleBase.BorderColorProperty, Value = new DynamicResource("GridTotalSummaryBorderColor") },
                    new Setter { Property = RowStyleBase.HorizontalLineThicknessProperty, Value = new DynamicResource("GridTotalSummaryHorizontalLineThickness") },
                    new Setter { Property = StyleBase.FontSizeProperty, Value = DefaultValue(new FontSizeDefaultValueExtension()) },
                    new Setter { Property = StyleBase.FontColorProperty, Value = new DynamicResource("GridTotalSummaryFontColor") },
                    new Setter { Property = StyleBase.FontFamilyProperty, Value = new DynamicResource("GridTotalSummaryFontFamily") },
                    new Setter { Property = StyleBase.FontAttributesProperty, Value = NoFontAttributes() },
                    new Setter { Property = RowStyleBase.PaddingProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(14d, 20d, 14d, 20d), Tablet = new Thickness(15d, 24d, 15d, 24d) } }
                }
            });

            // Among the row groups, only the group row's background is not pure white: each color
            // channel is just under 1.
            this.Add("GridGroupRowBackgroundColor", new Color(0.9764705896377563d, 0.9764705896377563d, 0.9764705896377563d, 1d));
            this.Add("GridGroupRowBorderColor", new Color(0.843137264251709, 0.8627451062202454, 0.8941176533699036, 1d));
            this.Add("GridGroupRowHorizontalLineThickness", 1d);
            this.Add("GridGroupRowFontColor", new Color(0.3960784375667572, 0.4117647111415863, 0.4313725531101227, 1d));
            this.Add("GridGroupRowFontFamily", "Helvetica Neue");
            // Phone padding equals the cell's (14 and 20), but tablet padding is 16 horizontally
            // and 23 vertically, unlike every other row style.
            this.Add(new Style(typeof(GroupRowStyle)) {
                Setters = {
                    new Setter { Property = StyleBase.BackgroundColorProperty, Value = new DynamicResource("GridGroupRowBackgroundColor") },
                    new Setter { Property = RowStyleBase.BorderColorProperty, Value = new DynamicResource("GridGroupRowBorderColor") },
                    new Setter { Property = RowStyleBase.HorizontalLineThicknessProperty, Value = new DynamicResource("GridGroupRowHorizontalLineThickness") },
                    new Setter { Property = StyleBase.FontSizeProperty, Value = DefaultValue(new FontSizeDefaultValueExtension()) },
                    new Setter { Property = StyleBase.FontColorProperty, Value = new DynamicResource("GridGroupRowFontColor") },
                    new Setter { Property = StyleBase.FontFamilyProperty, Value = new DynamicResource("GridGroupRowFontFamily") },
                    new Setter { Property = StyleBase.FontAttributesProperty, Value = NoFontAttributes() },
                    new Setter { Property = RowStyleBase.PaddingProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(14d, 20d, 14d, 20d), Tablet = new Thickness(16d, 23d, 16d, 23d) } }
                }
            });

            // Keys for the grid view itself. The fixed-column separator is 3 wide while ordinary
            // vertical lines are 1. The indicator and the drag-preview shadow reuse the cell font
            // color value under their own keys.
            this.Add("GridBackgroundColor", new Color(1d, 1d, 1d, 1d));
            this.Add("GridFixedColumnSeparatorWidth", 3d);
            this.Add("GridVerticalLineThickness", 1d);
            this.Add("GridIndicatorColor", new Color(0.33725491166114807, 0.3450980484485626, 0.3607843220233917, 1d));
            this.Add("GridRowDragPreviewShadowColor", new Color(0.33725491166114807, 0.3450980484485626, 0.3607843220233917, 1d));
            // Sets VisualElement.BackgroundColorProperty, the base element property, where the row
            // styles use StyleBase's own background property.
            this.Add(new Style(typeof(DataGridView)) {
                Setters = {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("GridBackgroundColor") },
                    new Setter { Property = DataGridView.FixedColumnSeparatorWidthProperty, Value = new DynamicResource("GridFixedColumnSeparatorWidth") },
                    new Setter { Property = DataGridView.VerticalLineThicknessProperty, Value = new DynamicResource("GridVerticalLineThickness") },
                    new Setter { Property = DataGridView.IndicatorColorProperty, Value = new DynamicResource("GridIndicatorColor") },
                    new Setter { Property = DataGridView.RowDragPreviewShadowColorProperty, Value = new DynamicResource("GridRowDragPreviewShadowColor") }
                }
            });

            // The edit form's font color value is close to, but not equal to, GridCellFontColor,
            // so the two can drift apart when either is overridden. EditFormErrorFontColor is read
            // only by the error text setter.
            this.Add("EditFormBackgroundColor", new Color(1d, 1d, 1d, 1d));
            this.Add("EditFormFontColor", new Color(0.3333333432674408, 0.34117648005485535, 0.3607843220233917, 1d));
            this.Add("EditFormErrorFontColor", new Color(1d, 0.23137255012989044, 0.1882352977991104, 1d));
            this.Add("EditFormFontFamily", "Helvetica Neue");
            // Padding and ItemPadding are literal Thickness values, not keys; ItemPadding adds 38
            // below each item and nothing on the other sides. Checkbox colors come from the
            // GridCell keys, and EditFormFontFamily serves both normal and error text. Overriding
            // those keys therefore also changes the grid cells or the error text. Font size and
            // error font size come from two separate extensions, each resolved once through
            // DefaultValue.
            this.Add(new Style(typeof(EditFormView)) {
                Setters = {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("EditFormBackgroundColor") },
                    new Setter { Property = EditFormView.PaddingProperty, Value = new Thickness(18d, 31d, 18d, 31d) },
                    new Setter { Property = EditFormView.ItemPaddingProperty, Value = new Thickness(0d, 0d, 0d, 38d) },
                    new Setter { Property = EditFormView.FontSizeProperty, Value = DefaultValue(new EditFormFontSizeDefaultValueExtension()) },
                    new Setter { Property = EditFormView.CheckedCheckBoxColorProperty, Value = new DynamicResource("GridCellCheckedCheckBoxColor") },
                    new Setter { Property = EditFormView.CheckBoxColorProperty, Value = new DynamicResource("GridCellCheckBoxColor") },
                    new Setter { Property = EditFormView.FontColorProperty, Value = new DynamicResource("EditFormFontColor") },
                    new Setter { Property = EditFormView.FontFamilyProperty, Value = new DynamicResource("EditFormFontFamily") },
                    new Setter { Property = EditFormView.ErrorFontSizeProperty, Value = DefaultValue(new EditFormErrorFontSizeDefaultValueExtension()) },
                    new Setter { Property = EditFormView.ErrorFontColorProperty, Value = new DynamicResource("EditFormErrorFontColor") },
                    new Setter { Property = EditFormView.ErrorFontFamilyProperty, Value = new DynamicResource("EditFormFontFamily") }
                }
            });

            // The background is a mid gray with all three channels equal, and the font color uses
            // the library's Color.White.
            this.Add("SwipeButtonDefaultBackgroundColor", new Color(0.7450980544090271d, 0.7450980544090271d, 0.7450980544090271d, 1d));
            this.Add("SwipeButtonFontColor", Color.White);
            this.Add("SwipeButtonFontFamily", "Helvetica Neue");
            this.Add("SwipeButtonWidth", 100d);
            // Has no border, line-thickness or padding setters. Width is dynamic, so overriding
            // SwipeButtonWidth (100 here, stored as a double) resizes every swipe button that uses
            // this style.
            this.Add(new Style(typeof(SwipeItemStyle)) {
                Setters = {
                    new Setter { Property = StyleBase.BackgroundColorProperty, Value = new DynamicResource("SwipeButtonDefaultBackgroundColor") },
                    new Setter { Property = StyleBase.FontSizeProperty, Value = DefaultValue(new FontSizeDefaultValueExtension()) },
                    new Setter { Property = StyleBase.FontColorProperty, Value = new DynamicResource("SwipeButtonFontColor") },
                    new Setter { Property = StyleBase.FontFamilyProperty, Value = new DynamicResource("SwipeButtonFontFamily") },
                    new Setter { Property = StyleBase.FontAttributesProperty, Value = NoFontAttributes() },
                    new Setter { Property = SwipeItemStyle.WidthProperty, Value = new DynamicResource("SwipeButtonWidth") }
                }
            });
        }
    }
}
