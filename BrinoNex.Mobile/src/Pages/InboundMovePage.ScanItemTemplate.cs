/*
 * Builds the row template for the scanned-items list. Each row is a three-row grid of labels bound
 * to the item's article name, internal article number and scanned text, with styles looked up by
 * key. Two bindable properties are also declared.
 */
using Xamarin.Forms;

namespace BrinoNex.Mobile.Pages
{
    public partial class InboundMovePage : ContentPage
    {
        /// <summary>
        /// Holds the prefix "Locatie: " until a value is set.
        /// </summary>
        public static readonly BindableProperty LastLocationProperty =
          BindableProperty.Create(nameof(LastLocation), typeof(string), typeof(InboundMovePage), "Locatie: ");

        /// <summary>
        /// Defaults to 0 until a value is set.
        /// </summary>
        public static readonly BindableProperty ScanRowHeightProperty =
          BindableProperty.Create(nameof(ScanRowHeight), typeof(float), typeof(InboundMovePage), default(float));

        private DataTemplate CreateScanItemTemplate()
        {
            // The factory runs once for each cell created, so every row gets its own grid and
            // labels, bound to that row's item.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                // Three fixed 30-unit rows make each cell 90 units tall, one label per row.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var articleNameLabel = new Label
                {
                    Style = FindStyle("listTitle"),
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(articleNameLabel, 0);
                // The dotted path reads ArticleName through the item's TicketStockLine.
                articleNameLabel.SetBinding(Label.TextProperty, "TicketStockLine.ArticleName");
                grid.Children.Add(articleNameLabel);

                var articleNumberLabel = new Label
                {
                    Style = FindStyle("listValue"),
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(articleNumberLabel, 1);
                articleNumberLabel.SetBinding(Label.TextProperty, "TicketStockLine.ArticleNumberInternal");
                grid.Children.Add(articleNumberLabel);

                var scannedLabel = new Label
                {
                    Style = FindStyle("listValue"),
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(scannedLabel, 2);
                scannedLabel.SetBinding(Label.TextProperty, "ScannedAsString");
                grid.Children.Add(scannedLabel);

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Page resources are checked before application resources, so a page style with the same
        /// key wins. A missing key or a non-Style value returns null, which leaves the label with
        /// its default look.
        /// </summary>
        private Style FindStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var pageValue))
                return pageValue as Style;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue as Style;
            return null;
        }
    }
}
