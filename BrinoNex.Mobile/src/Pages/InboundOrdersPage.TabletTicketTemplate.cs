/*
 * Builds the inbound-order list row in code as a one-row grid of fixed-width columns, with the row
 * background and each column label bound to fields of the item. Each label gets the listValue
 * style, taken from the page's resources first and from the application's otherwise.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Controls;
using BrinoNex.Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
    public partial class InboundOrdersPage : ContentPage, ISvContentPage
    {
        private const string ListValueStyleKey = "listValue";

        private ViewCell LoadTicketTemplate()
        {
            var grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            // Binds to each item's own BackgroundColor, so every row's tint comes from its data
            // item.
            grid.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");

            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(58) });

            // The four fixed columns (110, 70, 310 and 310) take 800 units, and the star column
            // gets whatever width is left for the vehicle identifier.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(110) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(310) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(310) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            grid.Children.Add(CreateListValueLabel("Number", 0));
            grid.Children.Add(CreateListValueLabel("DockNumber", 1));
            grid.Children.Add(CreateListValueLabel("OriginName", 2));
            grid.Children.Add(CreateListValueLabel("ShipperName", 3));
            grid.Children.Add(CreateListValueLabel("VehicleIdentifier", 4));

            return new ViewCell { View = grid };
        }

        private Label CreateListValueLabel(string path, int column)
        {
            var label = new Label
            {
                Style = FindListValueStyle(),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(label, column);
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        private Style FindListValueStyle()
        {
            // A style on the page overrides the application style; if neither dictionary has the
            // key, the application lookup throws.
            if (Resources != null && Resources.TryGetValue(ListValueStyleKey, out object value))
            {
                return (Style)value;
            }

            return (Style)Application.Current.Resources[ListValueStyleKey];
        }
    }
}
