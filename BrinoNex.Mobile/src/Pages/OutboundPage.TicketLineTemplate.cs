/*
 * Builds the list-row template for outbound ticket lines, where each row is a single-column grid
 * of four labels bound to the article name, internal article number, units text and scanned text.
 * Each label's style is looked up by key in the page's resources first, then the application's.
 */
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
namespace BrinoNex.Mobile.Pages
{
	public partial class OutboundPage : ContentPage
	{
		public static readonly BindableProperty TitleProperty =
			BindableProperty.Create("Title", typeof(string), typeof(OutboundPage), "Uitslag", BindingMode.TwoWay);

		private DataTemplate CreateTicketLineTemplate()
		{
			// The factory runs for each created cell, so every row gets its own grid and labels.
			return new DataTemplate(() =>
			{
				var grid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
				// Four fixed 30-unit rows make each cell 120 units tall.
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				grid.Children.Add(CreateLineLabel("listTitle", 0, "TicketStockLine.ArticleName"));
				grid.Children.Add(CreateLineLabel("listValue", 1, "TicketStockLine.ArticleNumberInternal"));
				grid.Children.Add(CreateLineLabel("listValue", 2, "UnitsAsString"));
				grid.Children.Add(CreateLineLabel("listValue", 3, "ScannedAsString"));

				return new ViewCell { View = grid };
			});
		}

		private Label CreateLineLabel(string styleKey, int row, string path)
		{
			var label = new Label
			{
				Style = FindStyle(styleKey),
				VerticalTextAlignment = TextAlignment.Center
			};
			Grid.SetRow(label, row);
			label.SetBinding(Label.TextProperty, path);
			return label;
		}

		private Style FindStyle(string key)
		{
			// If a key is found here but its value is not a Style, this returns null without
			// checking application resources.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value as Style;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return value as Style;
			// With no style found, the label keeps default styling.
			return null;
		}
	}
}
