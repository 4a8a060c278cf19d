/*
 * Builds the item templates for two lists on the inbound move page: each factory passes a title
 * column width and two binding paths to one shared builder, which returns a template making a
 * one-row, two-column cell per item.
 */
using Plugin.SimpleAudioPlayer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    public partial class InboundMovePage : ContentPage
    {
        private DataTemplate CreateMovedUnitTemplate()
        {
            // The title binds through a nested path, so each item needs a UnitMovement member
            // whose Barcode is shown.
            return CreateListTemplate(300, "UnitMovement.Barcode", "LocationName");
        }

        private DataTemplate CreateUnitCodeTemplate()
        {
            return CreateListTemplate(100, "StartCode", "Barcode");
        }

        private DataTemplate CreateListTemplate(double titleWidth, string titlePath, string valuePath)
        {
            // The factory lambda runs for each cell created, so every cell gets its own grid and
            // labels.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    BackgroundColor = Color.White
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                // The title column has a fixed width, and the Star column gives the value label
                // all remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(titleWidth) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var titleLabel = new Label { Style = FindStyle("listTitle") };
                Grid.SetColumn(titleLabel, 0);
                // Both bindings resolve against each item's BindingContext.
                titleLabel.SetBinding(Label.TextProperty, titlePath);
                titleLabel.VerticalTextAlignment = TextAlignment.Center;
                grid.Children.Add(titleLabel);

                var valueLabel = new Label { Style = FindStyle("listValue") };
                Grid.SetColumn(valueLabel, 1);
                valueLabel.SetBinding(Label.TextProperty, valuePath);
                valueLabel.VerticalTextAlignment = TextAlignment.Center;
                grid.Children.Add(valueLabel);

                // Wrapping the grid in a ViewCell lets the template serve where a Cell is
                // required, such as a ListView item template.
                return new ViewCell { View = grid };
            });
        }
    }
}
