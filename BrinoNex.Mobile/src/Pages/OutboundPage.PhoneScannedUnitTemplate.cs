/*
 * Builds the list cell for one scanned unit on the outbound page. The cell is a single 30-high
 * grid row with three columns: the location number, the SSCC and the amount, each bound to a path
 * on the row's binding context. Label styles are resolved by FindStyle through a chain taken from
 * the parentValues and root fields.
 */
using Xamarin.Forms;

namespace BrinoNex.Mobile.Pages
{
	public partial class OutboundPage : ContentPage
	{
		private sealed class PhoneScannedUnitTemplate
		{
			internal object[] parentValues;
			internal OutboundPage root;

			internal object LoadDataTemplate()
			{
				// The fixed 87-wide outer columns leave the star-sized middle column all remaining
				// width for the SSCC.
				var grid = new Grid
				{
					RowSpacing = 0d,
					ColumnSpacing = 0d,
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(30) }
					},
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(87) },
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = new GridLength(87) }
					}
				};
				// The row background follows the item's own BackgroundColor property, so each item
				// decides its row colour.
				grid.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");

				var locationLabel = new Label
				{
					Style = FindStyle("listTitle"),
					VerticalTextAlignment = TextAlignment.Center,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
				};
				Grid.SetColumn(locationLabel, 0);
				locationLabel.SetBinding(Label.TextProperty, "ApiTicketLocationUnit.LocationUnit.LocationNumber");
				grid.Children.Add(locationLabel);

				var ssccLabel = new Label
				{
					Style = FindStyle("listValue"),
					VerticalTextAlignment = TextAlignment.Center,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
				};
				Grid.SetColumn(ssccLabel, 1);
				ssccLabel.SetBinding(Label.TextProperty, "ApiTicketLocationUnit.LocationUnit.SSCC");
				grid.Children.Add(ssccLabel);

				var amountLabel = new Label
				{
					Style = FindStyle("listValue"),
					VerticalTextAlignment = TextAlignment.End,
					HorizontalTextAlignment = TextAlignment.End,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
				};
				Grid.SetColumn(amountLabel, 2);
				amountLabel.SetBinding(Label.TextProperty, "Amount");
				grid.Children.Add(amountLabel);

				return new ViewCell
				{
					View = grid
				};
			}

			/// <summary>
			/// Returns the first match for the key, searching each parent's resources in array
			/// order, then the page's resources, then the application's.
			/// </summary>
			Style FindStyle(string key)
			{
				object value;
				if (parentValues != null)
				{
					foreach (var parent in parentValues)
					{
						// Entries that are not visual elements are skipped.
						var element = parent as VisualElement;
						if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value))
							return (Style)value;
					}
				}
				if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
					return (Style)value;
				// This last lookup is reached only when no parent and not the page holds the key.
				return (Style)Application.Current.Resources[key];
			}
		}
	}
}
