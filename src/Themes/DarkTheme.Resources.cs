/*
 * Fills the dark theme with named colors, sizes and fonts, then implicit styles whose setters look
 * those keys up dynamically, so replacing a key's value restyles controls.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DevExpress.XamarinForms.DataGrid.Themes {
	public partial class DarkTheme : ResourceDictionary {
		static Setter CreateDynamicSetter(BindableProperty property, string key) {
			return new Setter { Property = property, Value = new DynamicResource(key) };
		}

		static Setter CreateExtensionSetter(BindableProperty property, IMarkupExtension extension) {
			// The extension runs once here without a service provider, so this setter holds a
			// fixed value rather than a key lookup.
			return new Setter { Property = property, Value = extension.ProvideValue(null) };
		}

		void InitializeComponent() {
			Add("GridHeaderBackgroundColor", Color.FromHex("#303030"));
			Add("GridHeaderBorderColor", Color.FromHex("#424242"));
			Add("GridHeaderHorizontalLineThickness", 1d);
			Add("GridHeaderFontColor", Color.FromHex("#E7E7E7"));
			Add("GridHeaderFontFamily", "Helvetica Neue");
			Style columnHeaderStyle = new Style(typeof(ColumnHeaderStyle));
			columnHeaderStyle.Setters.Add(CreateDynamicSetter(StyleBase.BackgroundColorProperty, "GridHeaderBackgroundColor"));
			columnHeaderStyle.Setters.Add(CreateDynamicSetter(RowStyleBase.BorderColorProperty, "GridHeaderBorderColor"));
			columnHeaderStyle.Setters.Add(CreateDynamicSetter(RowStyleBase.HorizontalLineThicknessProperty, "GridHeaderHorizontalLineThickness"));
			columnHeaderStyle.Setters.Add(CreateExtensionSetter(StyleBase.FontSizeProperty, new FontSizeDefaultValueExtension()));
			columnHeaderStyle.Setters.Add(CreateDynamicSetter(StyleBase.FontColorProperty, "GridHeaderFontColor"));
			columnHeaderStyle.Setters.Add(CreateDynamicSetter(StyleBase.FontFamilyProperty, "GridHeaderFontFamily"));
			columnHeaderStyle.Setters.Add(new Setter { Property = StyleBase.FontAttributesProperty, Value = FontAttributes.None });
			columnHeaderStyle.Setters.Add(new Setter {
				Property = RowStyleBase.PaddingProperty,
				Value = new OnIdiom<Thickness> { Phone = new Thickness(14, 21, 14, 21), Tablet = new Thickness(15, 25, 15, 25) }
			});
			Add(columnHeaderStyle);

			Add("GridCellBackgroundColor", Color.FromHex("#303030"));
			Add("GridCellBorderColor", Color.FromHex("#424242"));
			Add("GridCellSelectionColor", Color.FromHex("#2B4B6F"));
			Add("GridCellSelectionFontColor", Color.FromHex("#E7E7E7"));
			Add("GridCellHorizontalLineThickness", 1d);
			Add("GridCellFontColor", Color.FromHex("#E7E7E7"));
			Add("GridFilterIconColor", Color.FromHex("#716E6E"));
			Add("GridCellCheckBoxColor", Color.FromHex("#9D9898"));
			Add("GridCellCheckedCheckBoxColor", Color.FromHex("#5187FB"));
			Add("GridCellFontFamily", "Helvetica Neue");
			Style cellStyle = new Style(typeof(CellStyle));
			cellStyle.Setters.Add(CreateDynamicSetter(StyleBase.BackgroundColorProperty, "GridCellBackgroundColor"));
			cellStyle.Setters.Add(CreateDynamicSetter(RowStyleBase.BorderColorProperty, "GridCellBorderColor"));
			cellStyle.Setters.Add(CreateDynamicSetter(CellStyle.CheckBoxColorProperty, "GridCellCheckBoxColor"));
			cellStyle.Setters.Add(CreateDynamicSetter(CellStyle.CheckedCheckBoxColorProperty, "GridCellCheckedCheckBoxColor"));
			cellStyle.Setters.Add(CreateDynamicSetter(CellStyle.SelectionColorProperty, "GridCellSelectionColor"));
			cellStyle.Setters.Add(CreateDynamicSetter(CellStyle.SelectionFontColorProperty, "GridCellSelectionFontColor"));
			cellStyle.Setters.Add(CreateDynamicSetter(RowStyleBase.HorizontalLineThicknessProperty, "GridCellHorizontalLineThickness"));
			cellStyle.Setters.Add(CreateExtensionSetter(StyleBase.FontSizeProperty, new FontSizeDefaultValueExtension()));
			cellStyle.Setters.Add(CreateDynamicSetter(StyleBase.FontColorProperty, "GridCellFontColor"));
			cellStyle.Setters.Add(CreateDynamicSetter(StyleBase.FontFamilyProperty, "GridCellFontFamily"));
			cellStyle.Setters.Add(new Setter { Property = StyleBase.FontAttributesProperty, Value = FontAttributes.None });
			cellStyle.Setters.Add(CreateDynamicSetter(CellStyle.FilterIconColorProperty, "GridFilterIconColor"));
			cellStyle.Setters.Add(new Setter {
				Property = RowStyleBase.PaddingProperty,
				Value = new OnIdiom<Thickness> { Phone = new Thickness(14, 20, 14, 20), Tablet = new Thickness(15, 24, 15, 24) }
			});
			cellStyle.Setters.Add(new Setter {
				Property = CellStyle.ImagePaddingProperty,
				Value = new OnIdiom<Thickness> { Phone = new Thickness(4), Tablet = new Thickness(8) }
			});
			OnPlatform<Thickness> phoneCheckBoxPadding = new OnPlatform<Thickness> {
				iOS = new Thickness(14, 15, 14, 15),
				Android = new Thickness(14, 16, 14, 16)
			};
			OnPlatform<Thickness> tabletCheckBoxPadding = new OnPlatform<Thickness> {
				iOS = new Thickness(15, 20, 15, 20),
				Android = new Thickness(15, 21, 15, 22)
			};
			cellStyle.Setters.Add(new Setter {
				Property = CellStyle.CheckBoxPaddingProperty,
				Value = new OnIdiom<Thickness> { Phone = phoneCheckBoxPadding, Tablet = tabletCheckBoxPadding }
			});
			Add(cellStyle);

			Add("GridTotalSummaryBackgroundColor", Color.FromHex("#303030"));
			Add("GridTotalSummaryBorderColor", Color.FromHex("#424242"));
			Add("GridTotalSummaryHorizontalLineThickness", 1d);
			Add("GridTotalSummaryFontColor", Color.FromHex("#E7E7E7"));
			Add("GridTotalSummaryFontFamily", "Helvetica Neue");
			Style totalSummaryStyle = new Style(typeof(TotalSummaryStyle));
			totalSummaryStyle.Setters.Add(CreateDynamicSetter(StyleBase.BackgroundColorProperty, "GridTotalSummaryBackgroundColor"));
			totalSummaryStyle.Setters.Add(CreateDynamicSetter(RowStyleBase.BorderColorProperty, "GridTotalSummaryBorderColor"));
			totalSummaryStyle.Setters.Add(CreateDynamicSetter(RowStyleBase.HorizontalLineThicknessProperty, "GridTotalSummaryHorizontalLineThickness"));
			totalSummaryStyle.Setters.Add(CreateExtensionSetter(StyleBase.FontSizeProperty, new FontSizeDefaultValueExtension()));
			totalSummaryStyle.Setters.Add(CreateDynamicSetter(StyleBase.FontColorProperty, "GridTotalSummaryFontColor"));
			totalSummaryStyle.Setters.Add(CreateDynamicSetter(StyleBase.FontFamilyProperty, "GridTotalSummaryFontFamily"));
			totalSummaryStyle.Setters.Add(new Setter { Property = StyleBase.FontAttributesProperty, Value = FontAttributes.None });
			totalSummaryStyle.Setters.Add(new Setter {
				Property = RowStyleBase.PaddingProperty,
				Value = new OnIdiom<Thickness> { Phone = new Thickness(14, 20, 14, 20), Tablet = new Thickness(15, 24, 15, 24) }
			});
			Add(totalSummaryStyle);

			Add("GridGroupRowBackgroundColor", Color.FromHex("#424242"));
			Add("GridGroupRowBorderColor", Color.FromHex("#303030"));
			Add("GridGroupRowHorizontalLineThickness", 1d);
			Add("GridGroupRowFontColor", Color.FromHex("#E7E7E7"));
			Add("GridGroupRowFontFamily", "Helvetica Neue");
			Style groupRowStyle = new Style(typeof(GroupRowStyle));
			groupRowStyle.Setters.Add(CreateDynamicSetter(StyleBase.BackgroundColorProperty, "GridGroupRowBackgroundColor"));
			groupRowStyle.Setters.Add(CreateDynamicSetter(RowStyleBase.BorderColorProperty, "GridGroupRowBorderColor"));
			groupRowStyle.Setters.Add(CreateDynamicSetter(RowStyleBase.HorizontalLineThicknessProperty, "GridGroupRowHorizontalLineThickness"));
			groupRowStyle.Setters.Add(CreateExtensionSetter(StyleBase.FontSizeProperty, new FontSizeDefaultValueExtension()));
			groupRowStyle.Setters.Add(CreateDynamicSetter(StyleBase.FontColorProperty, "GridGroupRowFontColor"));
			groupRowStyle.Setters.Add(CreateDynamicSetter(StyleBase.FontFamilyProperty, "GridGroupRowFontFamily"));
			groupRowStyle.Setters.Add(new Setter { Property = StyleBase.FontAttributesProperty, Value = FontAttributes.None });
			groupRowStyle.Setters.Add(new Setter {
				Property = RowStyleBase.PaddingProperty,
				Value = new OnIdiom<Thickness> { Phone = new Thickness(14, 20, 14, 20), Tablet = new Thickness(16, 23, 16, 23) }
			});
			Add(groupRowStyle);

			Add("GridBackgroundColor", Color.FromHex("#303030"));
			Add("GridFixedColumnSeparatorWidth", 3d);
			Add("GridVerticalLineThickness", 1d);
			Add("GridIndicatorColor", Color.FromHex("#E7E7E7"));
			Add("GridRowDragPreviewShadowColor", Color.FromHex("#909090"));
			Style dataGridViewStyle = new Style(typeof(DataGridView));
			dataGridViewStyle.Setters.Add(CreateDynamicSetter(VisualElement.BackgroundColorProperty, "GridBackgroundColor"));
			dataGridViewStyle.Setters.Add(CreateDynamicSetter(DataGridView.FixedColumnSeparatorWidthProperty, "GridFixedColumnSeparatorWidth"));
			dataGridViewStyle.Setters.Add(CreateDynamicSetter(DataGridView.VerticalLineThicknessProperty, "GridVerticalLineThickness"));
			dataGridViewStyle.Setters.Add(CreateDynamicSetter(DataGridView.IndicatorColorProperty, "GridIndicatorColor"));
			dataGridViewStyle.Setters.Add(CreateDynamicSetter(DataGridView.RowDragPreviewShadowColorProperty, "GridRowDragPreviewShadowColor"));
			Add(dataGridViewStyle);

			Add("EditFormBackgroundColor", Color.FromHex("#303030"));
			Add("EditFormFontColor", Color.FromHex("#E7E7E7"));
			Add("EditFormErrorFontColor", Color.FromHex("#FF574E"));
			Add("EditFormFontFamily", "Helvetica Neue");
			Style editFormStyle = new Style(typeof(EditFormView));
			editFormStyle.Setters.Add(CreateDynamicSetter(VisualElement.BackgroundColorProperty, "EditFormBackgroundColor"));
			editFormStyle.Setters.Add(new Setter { Property = EditFormView.PaddingProperty, Value = new Thickness(18, 31, 18, 31) });
			editFormStyle.Setters.Add(new Setter { Property = EditFormView.ItemPaddingProperty, Value = new Thickness(0, 0, 0, 38) });
			editFormStyle.Setters.Add(CreateExtensionSetter(EditFormView.FontSizeProperty, new EditFormFontSizeDefaultValueExtension()));
			editFormStyle.Setters.Add(CreateDynamicSetter(EditFormView.CheckBoxColorProperty, "GridCellCheckBoxColor"));
			editFormStyle.Setters.Add(CreateDynamicSetter(EditFormView.CheckedCheckBoxColorProperty, "GridCellCheckedCheckBoxColor"));
			editFormStyle.Setters.Add(CreateDynamicSetter(EditFormView.FontColorProperty, "EditFormFontColor"));
			editFormStyle.Setters.Add(CreateDynamicSetter(EditFormView.FontFamilyProperty, "EditFormFontFamily"));
			editFormStyle.Setters.Add(CreateExtensionSetter(EditFormView.ErrorFontSizeProperty, new EditFormErrorFontSizeDefaultValueExtension()));
			editFormStyle.Setters.Add(CreateDynamicSetter(EditFormView.ErrorFontColorProperty, "EditFormErrorFontColor"));
			editFormStyle.Setters.Add(CreateDynamicSetter(EditFormView.ErrorFontFamilyProperty, "EditFormFontFamily"));
			Add(editFormStyle);

			Add("SwipeButtonDefaultBackgroundColor", Color.FromHex("#BEBEBE"));
			Add("SwipeButtonFontColor", Color.White);
			Add("SwipeButtonFontFamily", "Helvetica Neue");
			Add("SwipeButtonWidth", 100d);
			Style swipeItemStyle = new Style(typeof(SwipeItemStyle));
			swipeItemStyle.Setters.Add(CreateDynamicSetter(StyleBase.BackgroundColorProperty, "SwipeButtonDefaultBackgroundColor"));
			swipeItemStyle.Setters.Add(CreateExtensionSetter(StyleBase.FontSizeProperty, new FontSizeDefaultValueExtension()));
			swipeItemStyle.Setters.Add(CreateDynamicSetter(StyleBase.FontColorProperty, "SwipeButtonFontColor"));
			swipeItemStyle.Setters.Add(CreateDynamicSetter(StyleBase.FontFamilyProperty, "SwipeButtonFontFamily"));
			swipeItemStyle.Setters.Add(new Setter { Property = StyleBase.FontAttributesProperty, Value = FontAttributes.None });
			swipeItemStyle.Setters.Add(CreateDynamicSetter(SwipeItemStyle.WidthProperty, "SwipeButtonWidth"));
			Add(swipeItemStyle);
		}
	}
}
