/*
 * Builds the row template for the outbound page's list of location units: each item becomes a
 * ViewCell holding a one-row grid of five labels, each bound to a path on that item.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
    public partial class OutboundPage : ContentPage
    {
        private DataTemplate CreateLocationUnitTemplate()
        {
            // The factory runs for each cell created, so rows never share grids or labels.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                // Row colour follows the item's BackgroundColor property.
                grid.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");

                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

                // The fixed widths total 650 units; only the final star column absorbs leftover
                // width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(150) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(300) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // Only the first column uses the title style.
                grid.Children.Add(CreateListLabel("listTitle", 0, "ApiTicketLocationUnit.LocationUnit.LocationNumber"));
                grid.Children.Add(CreateListLabel("listValue", 1, "ApiTicketLocationUnit.LocationUnit.SSCC"));
                grid.Children.Add(CreateListLabel("listValue", 2, "ApiTicketLocationUnit.LocationUnit.Netto"));
                grid.Children.Add(CreateListLabel("listValue", 3, "ApiTicketLocationUnit.LocationUnit.ColliAmount"));
                grid.Children.Add(CreateListLabel("listValue", 4, "Amount"));

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Styles the label by key, places it in the given column and binds its text to the row
        /// item's path.
        /// </summary>
        private Label CreateListLabel(string styleKey, int column, string path)
        {
            var label = new Label
            {
                Style = FindStyle(styleKey)
            };
            Grid.SetColumn(label, column);
            label.SetBinding(Label.TextProperty, path);
            // Centres text within the fixed 30-unit row.
            label.VerticalTextAlignment = TextAlignment.Center;
            return label;
        }
    }
}
