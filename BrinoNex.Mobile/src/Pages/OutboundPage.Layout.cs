/*
 * Builds the page in code: a bound header, a content area that shows a tablet list-and-detail grid
 * or a phone picker layout depending on device type, and a bottom bar with the SSCC scan entry and
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
    public partial class OutboundPage : ContentPage
    {
        /// <summary>
        /// Starts at height 0, which hides the red instruction label until this row is resized.
        /// </summary>
        private RowDefinition instructionRow;
        private Label instructionsText;
        private Frame ssccFrame;
        private SVEntry ssccEntry;

        void InitializeComponent()
        {
            var pageBackground = Color.FromRgb(238, 245, 249);

            BackgroundColor = pageBackground;
            NavigationPage.SetHasNavigationBar(this, false);

            var mainGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = 90 });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var header = new SvHeader();
            Grid.SetRow(header, 0);
            header.SetBinding(SvHeader.TitleProperty, new Binding("Title", source: this));
            mainGrid.Children.Add(header);

            var contentLayout = new AbsoluteLayout();
            Grid.SetRow(contentLayout, 1);

            // Tablet layout
            var tabletGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            AbsoluteLayout.SetLayoutBounds(tabletGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(tabletGrid, AbsoluteLayoutFlags.All);
            tabletGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            tabletGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 330 });
            tabletGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var ticketStockLinesList = new ListView
            {
                RowHeight = 120,
                SelectionMode = ListViewSelectionMode.Single,
                SeparatorVisibility = SeparatorVisibility.Default,
                BackgroundColor = Color.White,
                Margin = new Thickness(5, 10, 5, 10),
                ItemTemplate = CreateTicketLineTemplate()
            };
            ticketStockLinesList.SetBinding(ListView.ItemsSourceProperty, "TicketStockLineViewModels");
            ticketStockLinesList.SetBinding(ListView.SelectedItemProperty, "TicketStockLineViewModel", BindingMode.TwoWay);
            tabletGrid.Children.Add(ticketStockLinesList);

            var detailGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = Color.White,
                Margin = new Thickness(10)
            };
            Grid.SetColumn(detailGrid, 1);
            instructionRow = new RowDefinition { Height = 0 };
            detailGrid.RowDefinitions.Add(instructionRow);
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = 1 });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 150 });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 300 });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 100 });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 100 });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            instructionsText = new Label
            {
                Style = GetStyle("listTitle"),
                Padding = new Thickness(10, 0, 10, 0),
                Text = "",
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.White,
                TextColor = Color.Red
            };
            Grid.SetRow(instructionsText, 0);
            Grid.SetColumnSpan(instructionsText, 5);
            detailGrid.Children.Add(instructionsText);

            var locationTitle = CreateListTitle("Locatie:", 1, 0);
            locationTitle.Margin = new Thickness(2, 0, 0, 0);
            detailGrid.Children.Add(locationTitle);
            detailGrid.Children.Add(CreateListTitle("SSCC code:", 1, 1));
            detailGrid.Children.Add(CreateListTitle("Netto:", 1, 2));
            detailGrid.Children.Add(CreateListTitle("Colli:", 1, 3));
            detailGrid.Children.Add(CreateListTitle("Uitslag:", 1, 4));

            var detailSeparator = new Frame { HasShadow = false, CornerRadius = 0, BackgroundColor = Color.DarkGray };
            Grid.SetRow(detailSeparator, 2);
            Grid.SetColumnSpan(detailSeparator, 5);
            detailGrid.Children.Add(detailSeparator);

            var scannedUnitsList = new ListView
            {
                RowHeight = 30,
                SelectionMode = ListViewSelectionMode.Single,
                SeparatorVisibility = SeparatorVisibility.Default,
                BackgroundColor = Color.White,
                Margin = new Thickness(5, 10, 5, 10),
                HasUnevenRows = true,
                ItemTemplate = CreateLocationUnitTemplate()
            };
            Grid.SetRow(scannedUnitsList, 3);
            Grid.SetColumnSpan(scannedUnitsList, 5);
            scannedUnitsList.SetBinding(ListView.ItemsSourceProperty, "ScannedUnits");
            scannedUnitsList.ItemSelected += ListView_ItemSelected;
            detailGrid.Children.Add(scannedUnitsList);

            tabletGrid.Children.Add(detailGrid);

            // Phone layout
            var phoneGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = Color.White,
                Margin = new Thickness(10)
            };
            AbsoluteLayout.SetLayoutBounds(phoneGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(phoneGrid, AbsoluteLayoutFlags.All);
            phoneGrid.RowDefinitions.Add(new RowDefinition { Height = 50 });
            phoneGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
            phoneGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
            phoneGrid.RowDefinitions.Add(new RowDefinition { Height = 1 });
            phoneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            phoneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 87 });
            phoneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            phoneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 87 });

            var ticketStockLinePicker = new Picker();
            Grid.SetRow(ticketStockLinePicker, 0);
            Grid.SetColumnSpan(ticketStockLinePicker, 3);
            ticketStockLinePicker.SetBinding(Picker.ItemsSourceProperty, "TicketStockLineViewModels");
            ticketStockLinePicker.SetBinding(Picker.SelectedItemProperty, "TicketStockLineViewModel", BindingMode.TwoWay);
            phoneGrid.Children.Add(ticketStockLinePicker);

            var scannedLabel = new Label
            {
                BackgroundColor = pageBackground,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(5, 0, 5, 0)
            };
            Grid.SetRow(scannedLabel, 1);
            Grid.SetColumnSpan(scannedLabel, 3);
            scannedLabel.SetBinding(Label.TextProperty, "TicketStockLineViewModel.ScannedAsString", BindingMode.TwoWay);
            phoneGrid.Children.Add(scannedLabel);

            phoneGrid.Children.Add(CreateListTitle("Locatie:", 2, 0));
            phoneGrid.Children.Add(CreateListTitle("SSCC code:", 2, 1));
            var resultTitle = CreateListTitle("Uitslag:", 2, 2);
            resultTitle.HorizontalTextAlignment = TextAlignment.End;
            phoneGrid.Children.Add(resultTitle);

            var phoneSeparator = new Frame { HasShadow = false, CornerRadius = 0, BackgroundColor = Color.DarkGray };
            Grid.SetRow(phoneSeparator, 3);
            Grid.SetColumnSpan(phoneSeparator, 3);
            phoneGrid.Children.Add(phoneSeparator);

            var phoneScannedUnitsList = new ListView
            {
                RowHeight = 30,
                SelectionMode = ListViewSelectionMode.None,
                SeparatorVisibility = SeparatorVisibility.Default,
                Margin = new Thickness(0, 2, 0, 2),
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(new PhoneScannedUnitTemplate { root = this }.LoadDataTemplate)
            };
            Grid.SetRow(phoneScannedUnitsList, 4);
            Grid.SetColumnSpan(phoneScannedUnitsList, 3);
            phoneScannedUnitsList.SetBinding(ListView.ItemsSourceProperty, "ScannedUnits");
            phoneGrid.Children.Add(phoneScannedUnitsList);

            View idiomContent = new OnIdiom<View> { Default = tabletGrid, Phone = phoneGrid };
            contentLayout.Children.Add(idiomContent);
            mainGrid.Children.Add(contentLayout);

            // Bottom bar
            var bottomBar = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(bottomBar, 2);
            Grid.SetColumn(bottomBar, 0);

            var upButton = new Button
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 150,
                Style = GetStyle("warningButton"),
                Text = "Omhoog",
                Margin = new Thickness(5, 0, 5, 10),
                IsVisible = new OnIdiom<bool> { Default = true, Phone = false }
            };
            upButton.Pressed += up_Pressed;
            bottomBar.Children.Add(upButton);

            var downButton = new Button
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 150,
                Style = GetStyle("warningButton"),
                Text = "Omlaag",
                Margin = new Thickness(5, 0, 5, 10),
                IsVisible = new OnIdiom<bool> { Default = true, Phone = false }
            };
            downButton.Pressed += down_Pressed;
            bottomBar.Children.Add(downButton);

            ssccFrame = new Frame
            {
                BackgroundColor = Color.FromRgb(184, 205, 217),
                CornerRadius = 5,
                BorderColor = Color.FromRgb(161, 187, 201),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 10),
                HasShadow = false,
                Padding = new Thickness(0, 2, 0, 0)
            };

            ssccEntry = new SVEntry { Margin = new Thickness(5, 5, 3, 5) };
            ssccEntry.SetValue(SVEntry.TextProperty, "");
            ssccEntry.SetValue(SVEntry.FontSizeProperty, 23);
            ssccEntry.SetValue(SVEntry.PlaceholderProperty, "Scan een SSCC label 00");
            ssccEntry.Completed += ssccEntry_Completed;
            ssccFrame.Content = ssccEntry;
            bottomBar.Children.Add(ssccFrame);

            var packedButton = new Button
            {
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 200,
                Style = GetStyle("successButton"),
                Text = "Gepakt",
                Margin = new Thickness(5, 0, 5, 10),
                IsVisible = new OnIdiom<bool> { Default = true, Phone = false }
            };
            packedButton.Pressed += moveButton_Pressed;
            bottomBar.Children.Add(packedButton);

            mainGrid.Children.Add(bottomBar);

            Content = mainGrid;
        }

        static Style GetStyle(string key)
        {
            // Each key must exist in the application-wide resources.
            return (Style)Application.Current.Resources[key];
        }

        static Label CreateListTitle(string text, int row, int column)
        {
            var label = new Label
            {
                Style = GetStyle("listTitle"),
                Text = text,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            return label;
        }
    }
}
