/*
 * Builds, in code, the list row templates for the inbound move page. Each row is a white grid with
 * a fixed-width title column and a value column that takes the rest of the width, and each label
 * is bound to a property path on the row's item. Styles are looked up in the page's own resources
 * first, then in the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using BrinoNex.ApiModels;

using BrinoNex.Mobile.Controls;

using CALVINEX.Gestures;

namespace BrinoNex.Mobile.Pages
{
    public partial class InboundMovePage : Xamarin.Forms.ContentPage
	{
		private Xamarin.Forms.Style FindListStyle (string key)
		{
			object value;
			// The page's dictionary is searched only when it exists, so a page-level style with
			// the same key overrides the application-wide one.
			if (Resources != null && Resources.TryGetValue (key, out value))
				return (Xamarin.Forms.Style)value;

			return (Xamarin.Forms.Style)Xamarin.Forms.Application.Current.Resources[key];
		}

		private Xamarin.Forms.ViewCell CreateListRow (double firstColumnWidth, string titlePath, string valuePath)
		{
			var grid = new Xamarin.Forms.Grid
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				BackgroundColor = Xamarin.Forms.Color.White
			};
			grid.RowDefinitions.Add (new Xamarin.Forms.RowDefinition { Height = new Xamarin.Forms.GridLength (30) });
			grid.ColumnDefinitions.Add (new Xamarin.Forms.ColumnDefinition { Width = new Xamarin.Forms.GridLength (firstColumnWidth) });
			// Star width gives the value column all horizontal space left after the fixed title
			// column.
			grid.ColumnDefinitions.Add (new Xamarin.Forms.ColumnDefinition { Width = Xamarin.Forms.GridLength.Star });

			var titleLabel = new Xamarin.Forms.Label
			{
				Style = FindListStyle ("listTitle"),
				VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center
			};
			Xamarin.Forms.Grid.SetColumn (titleLabel, 0);
			// The path is resolved against the cell's item, so a dotted path such as
			// "UnitMovement.Barcode" reads a nested property.
			titleLabel.SetBinding (Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding (titlePath));
			grid.Children.Add (titleLabel);

			var valueLabel = new Xamarin.Forms.Label
			{
				Style = FindListStyle ("listValue"),
				VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center
			};
			Xamarin.Forms.Grid.SetColumn (valueLabel, 1);
			valueLabel.SetBinding (Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding (valuePath));
			grid.Children.Add (valueLabel);

			return new Xamarin.Forms.ViewCell { View = grid };
		}

		private Xamarin.Forms.DataTemplate UnitMovementItemTemplate
		{
			// Every access returns a new template, and each row it creates gets its own grid and
			// labels.
			get { return new Xamarin.Forms.DataTemplate (() => CreateListRow (250, "UnitMovement.Barcode", "LocationName")); }
		}

		private Xamarin.Forms.DataTemplate StartCodeItemTemplate
		{
			// A 100-unit title column leaves more width for the barcode than the 250-unit column
			// above.
			get { return new Xamarin.Forms.DataTemplate (() => CreateListRow (100, "StartCode", "Barcode")); }
		}
	}
}
