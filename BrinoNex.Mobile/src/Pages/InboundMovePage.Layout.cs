/*
 * Builds the inbound move page in code: a header, a tablet or phone content layout chosen by
 * device idiom, and an action bar of scan entries and buttons wired to the page's handlers.
 */
using System;
using System.Linq;

using Plugin.SimpleAudioPlayer;

using BrinoNex.ApiModels;
using BrinoNex.Mobile.Controls;
using BrinoNex.Mobile.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
    public partial class InboundMovePage : ContentPage
    {
        private SVEntry ssccEntry;
        private Frame ssccFrame;
        private SVEntry locationEntry;
        private Button holdButton;
        private Button moveButton;

        /// <summary>
        /// Both layouts bind to the same view-model property names, so one binding context serves
        /// whichever layout the idiom selects.
        /// </summary>
        private void InitializeComponent()
        {
            Style StyleFor(string key) => (Style)Application.Current.Resources[key];

            Label TitleLabel(string text, int row, int column)
            {
                var label = new Label
                {
                    Style = StyleFor("listTitle"),
                    Text = text,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, column);
                return label;
            }

            Frame Divider()
            {
                var divider = new Frame
                {
                    HasShadow = false,
                    CornerRadius = 0,
                    BackgroundColor = Color.DarkGray
                };
                Grid.SetRow(divider, 1);
                Grid.SetColumnSpan(divider, 2);
                return divider;
            }

            ListView ScanList(string itemsPath)
            {
                var list = new ListView
                {
                    RowHeight = 30,
                    SelectionMode = ListViewSelectionMode.Single,
                    SeparatorVisibility = SeparatorVisibility.Default,
                    BackgroundColor = Color.White,
                    Margin = new Thickness(5, 10, 5, 10),
                    HasUnevenRows = true
                };
                Grid.SetRow(list, 2);
                Grid.SetColumnSpan(list, 2);
                list.SetBinding(ListView.ItemsSourceProperty, itemsPath);
                return list;
            }

            Grid SectionGrid(int row, int column, double firstColumnWidth)
            {
                var grid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    BackgroundColor = Color.White,
                    Margin = new Thickness(10)
                };
                Grid.SetRow(grid, row);
                Grid.SetColumn(grid, column);
                grid.RowDefinitions.Add(new RowDefinition { Height = 30 });
                grid.RowDefinitions.Add(new RowDefinition { Height = 1 });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = firstColumnWidth });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                return grid;
            }

            var pageColor = Color.FromRgb(238, 245, 249);
            var entryFrameColor = Color.FromRgb(184, 205, 217);
            var entryBorderColor = Color.FromRgb(161, 187, 201);
            bool notOnPhone = new OnIdiom<bool> { Default = true, Phone = false };

            BackgroundColor = pageColor;
            NavigationPage.SetHasNavigationBar(this, false);

            var mainGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = 90 });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var header = new SvHeader();
            Grid.SetRow(header, 0);
            header.SetValue(SvHeader.TitleProperty, "Inslag");
            mainGrid.Children.Add(header);

            var contentLayout = new AbsoluteLayout();
            Grid.SetRow(contentLayout, 1);
            var idiomContent = new OnIdiom<View>();

            // Tablet layout
            var tabletGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            AbsoluteLayout.SetLayoutBounds(tabletGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(tabletGrid, AbsoluteLayoutFlags.All);
            tabletGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            var tabletScanRow = new RowDefinition();
            tabletScanRow.SetBinding(RowDefinition.HeightProperty, "ScanRowHeight");
            tabletGrid.RowDefinitions.Add(tabletScanRow);
            tabletGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 330 });
            tabletGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var ticketStockLineList = new ListView
            {
                RowHeight = 90,
                SelectionMode = ListViewSelectionMode.Single,
                SeparatorVisibility = SeparatorVisibility.Default,
                BackgroundColor = Color.White,
                Margin = new Thickness(5, 10, 5, 10),
                HasUnevenRows = true
            };
            Grid.SetRow(ticketStockLineList, 0);
            Grid.SetRowSpan(ticketStockLineList, 2);
            ticketStockLineList.SetBinding(ListView.ItemsSourceProperty, "TicketStockLineViewModels");
            ticketStockLineList.SetBinding(ListView.SelectedItemProperty, "SelectedTicketStockLine", BindingMode.TwoWay);
            ticketStockLineList.ItemTemplate = CreateScanItemTemplate();
            tabletGrid.Children.Add(ticketStockLineList);

            var tabletUnitsGrid = SectionGrid(0, 1, 300);
            tabletUnitsGrid.Children.Add(TitleLabel("SSCC code:", 0, 0));
            tabletUnitsGrid.Children.Add(TitleLabel("Locatie:", 0, 1));
            tabletUnitsGrid.Children.Add(Divider());
            var tabletUnitsList = ScanList("ScannedUnits");
            tabletUnitsList.ItemTemplate = CreateMovedUnitTemplate();
            tabletUnitsGrid.Children.Add(tabletUnitsList);
            tabletGrid.Children.Add(tabletUnitsGrid);

            var tabletLabelsGrid = SectionGrid(1, 1, 200);
            tabletLabelsGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
            tabletLabelsGrid.Children.Add(TitleLabel("Startcode:", 0, 0));
            tabletLabelsGrid.Children.Add(TitleLabel("Barcode:", 0, 1));
            tabletLabelsGrid.Children.Add(Divider());
            var tabletLabelsList = ScanList("ScanLabels");
            tabletLabelsList.ItemTemplate = CreateUnitCodeTemplate();
            tabletLabelsGrid.Children.Add(tabletLabelsList);
            tabletLabelsGrid.Children.Add(TitleLabel("Laatst gescand", 3, 0));
            var lastLocationLabel = TitleLabel(null, 3, 1);
            lastLocationLabel.SetBinding(Label.TextProperty, "LastLocation");
            tabletLabelsGrid.Children.Add(lastLocationLabel);
            tabletGrid.Children.Add(tabletLabelsGrid);

            idiomContent.Default = tabletGrid;

            // Phone layout
            var phoneGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            AbsoluteLayout.SetLayoutBounds(phoneGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(phoneGrid, AbsoluteLayoutFlags.All);
            phoneGrid.RowDefinitions.Add(new RowDefinition { Height = 50 });
            phoneGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
            phoneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            var phoneScanRow = new RowDefinition();
            phoneScanRow.SetBinding(RowDefinition.HeightProperty, "ScanRowHeight");
            phoneGrid.RowDefinitions.Add(phoneScanRow);
            phoneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var ticketStockLinePicker = new Picker();
            Grid.SetRow(ticketStockLinePicker, 0);
            ticketStockLinePicker.SetBinding(Picker.ItemsSourceProperty, "TicketStockLineViewModels");
            ticketStockLinePicker.SetBinding(Picker.SelectedItemProperty, "SelectedTicketStockLine", BindingMode.TwoWay);
            phoneGrid.Children.Add(ticketStockLinePicker);

            var scannedLabel = new Label
            {
                BackgroundColor = pageColor,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(5, 0, 5, 0)
            };
            Grid.SetRow(scannedLabel, 1);
            scannedLabel.SetBinding(Label.TextProperty, "SelectedTicketStockLine.ScannedAsString", BindingMode.TwoWay);
            phoneGrid.Children.Add(scannedLabel);

            var phoneUnitsGrid = SectionGrid(2, 0, 250);
            phoneUnitsGrid.Children.Add(TitleLabel("SSCC code:", 0, 0));
            phoneUnitsGrid.Children.Add(TitleLabel("Locatie:", 0, 1));
            phoneUnitsGrid.Children.Add(Divider());
            var phoneUnitsList = ScanList("ScannedUnits");
            phoneUnitsList.ItemTemplate = UnitMovementItemTemplate;
            phoneUnitsGrid.Children.Add(phoneUnitsList);
            phoneGrid.Children.Add(phoneUnitsGrid);

            var phoneLabelsGrid = SectionGrid(3, 0, 200);
            phoneLabelsGrid.Children.Add(TitleLabel("Startcode:", 0, 0));
            phoneLabelsGrid.Children.Add(TitleLabel("Barcode:", 0, 1));
            phoneLabelsGrid.Children.Add(Divider());
            var phoneLabelsList = ScanList("ScanLabels");
            phoneLabelsList.ItemTemplate = StartCodeItemTemplate;
            phoneLabelsGrid.Children.Add(phoneLabelsList);
            phoneGrid.Children.Add(phoneLabelsGrid);

            idiomContent.Phone = phoneGrid;

            contentLayout.Children.Add((View)idiomContent);
            mainGrid.Children.Add(contentLayout);

            // Action bar
            var actionBar = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(actionBar, 2);
            Grid.SetColumn(actionBar, 0);

            var upButton = new Button
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 150,
                Style = StyleFor("warningButton"),
                Text = "Omhoog",
                Margin = new Thickness(5, 0, 5, 10)
            };
            upButton.Pressed += up_Pressed;
            upButton.IsVisible = notOnPhone;
            actionBar.Children.Add(upButton);

            var downButton = new Button
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 150,
                Style = StyleFor("warningButton"),
                Text = "Omlaag",
                Margin = new Thickness(5, 0, 5, 10)
            };
            downButton.Pressed += down_Pressed;
            downButton.IsVisible = notOnPhone;
            actionBar.Children.Add(downButton);

            ssccEntry = new SVEntry();
            ssccEntry.SetValue(SVEntry.TextProperty, "");
            ssccEntry.Margin = new Thickness(5, 5, 3, 5);
            ssccEntry.SetValue(SVEntry.FontSizeProperty, 23);
            ssccEntry.SetValue(SVEntry.PlaceholderProperty, "SSCC label (00)");
            ssccEntry.Completed += ssccEntry_Completed;

            ssccFrame = new Frame
            {
                BackgroundColor = entryFrameColor,
                CornerRadius = 5,
                BorderColor = entryBorderColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 10),
                HasShadow = false,
                Padding = new Thickness(0, 2, 0, 0),
                Content = ssccEntry
            };
            actionBar.Children.Add(ssccFrame);

            locationEntry = new SVEntry();
            locationEntry.Margin = new Thickness(5, 5, 3, 5);
            locationEntry.SetValue(SVEntry.FontSizeProperty, 23);
            locationEntry.SetValue(SVEntry.PlaceholderProperty, "Locatie");
            locationEntry.Completed += locationEntry_Completed;

            var locationFrame = new Frame
            {
                BackgroundColor = entryFrameColor,
                CornerRadius = 5,
                BorderColor = entryBorderColor,
                WidthRequest = 180,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 10),
                HasShadow = false,
                Padding = new Thickness(0, 2, 0, 0),
                Content = locationEntry
            };
            actionBar.Children.Add(locationFrame);

            holdButton = new Button
            {
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 150,
                Style = StyleFor("primaryButton"),
                Text = "HOLD",
                Margin = new Thickness(5, 0, 5, 10)
            };
            holdButton.Pressed += holdButton_Pressed;
            actionBar.Children.Add(holdButton);

            moveButton = new Button
            {
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 200,
                Style = StyleFor("successButton"),
                Text = "Verplaatsen",
                Margin = new Thickness(5, 0, 5, 10)
            };
            moveButton.Pressed += moveButton_Pressed;
            moveButton.IsVisible = notOnPhone;
            actionBar.Children.Add(moveButton);

            mainGrid.Children.Add(actionBar);

            Content = mainGrid;
        }
    }
}
