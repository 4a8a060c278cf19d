using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Controls;
using BrinoNex.Mobile.Pages.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OutboundPage : ContentPage
    {
        public Inbound Inbound { get; set; }
        private List<Inbound> _inboundList;

        private RowDefinition instructionRow;
        private Label instructionsText;
        private Frame ssccFrame;
        private SVEntry ssccEntry;

        public OutboundPage() : this(null) { }
        public OutboundPage(List<Inbound> inboundList)
        {
            InitializeComponent();

            ssccEntry.IsEnabled = false;
            ssccEntry.Focus();
            moveButton.IsVisible = false;

            // Assigns the field and tests it in one step; with no lines the page keeps only the
            // message and no binding context.
            if ((_inboundList = inboundList) == null || _inboundList.Count <= 0)
            {
                instructionsText.Text = "Geen artikelen";

                return;
            }

            // Reads the Inbound property, which this constructor never sets.
            Title = Inbound.GetArticleCode() + " " + Inbound.Description;

            // The binding context becomes the stock line of the first inbound, not an
            // OutboundViewModel, so the ViewModel property casts to null until it is replaced.
            BindingContext = _inboundList[0].TicketStockLine;
        }

        public OutboundViewModel ViewModel
        {
            get { return BindingContext as OutboundViewModel; }
            set { BindingContext = value; }
        }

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
                ItemTemplate = new DataTemplate(new TicketStockLineTemplate { root = this }.LoadDataTemplate)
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
                ItemTemplate = new DataTemplate(new ScannedUnitTemplate { root = this }.LoadDataTemplate)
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

        async void moveButton_Pressed(object sender, EventArgs e)
        {
            await MoveFinishedAsync();
        }

        async Task<bool> MoveFinishedAsync()
        {
            // Both the manual "Gepakt" button and any other caller go through this check, so the
            // server move is never requested while the selected stock line is incomplete.
            if (!ViewModel.TicketStockLineViewModel.ScannedComplete)
            {
                await DisplayAlert("Error", $"Het aantal ingescanned is niet gelijk aan het aantal gevraagd aantal bijbehorend bij artikel        \nArtikelcode:{ViewModel.TicketStockLineViewModel.ArticleCode}  Beschrijving: {ViewModel.TicketStockLineViewModel.ArticleDescription} Batch: {ViewModel.TicketStockLineViewModel.Batch}", "ok");
                return false;
            }


            var parameters = new Dictionary<String, String>() {
                                                      {"ticketCode", ViewModel.TicketCode },
                                                      {"ssccNumber", ViewModel.SSCC }
                                                };

            // The move is keyed on the ticket and the SSCC stored by the last successful scan, not
            // on the stock line currently selected.
            var result = await App.ApiClient.PostRequest<Dictionary<String, String>, OutboundMoveCompleted>("mobile/outbound/move", parameters);

            if (result.Success)
            {
                SvAlert.ShowTempAlert("Verplaatsing is voltooid");
            }
            else
            {
                await DisplayAlert("Fout", result.Error, "Ok");
            }
            return result.Success;
        }

        void RetrievePickedOrder()
        {
            // Decrements before comparing, so a quantity of 1 reports complete on the first call
            // and the stored quantity can go below zero on later calls.
            if (--Inbound.Quantity <= 0)
            {
                DisplayAlert("Compleet", "Artikel is compleet", "Ok");
            }
        }

        async void ssccEntry_Completed(object sender, EventArgs e)
        {


            var parameters = new Dictionary<String, String>() {
                                                      {"barcodeString", ssccEntry.Text},
                                                      {"ticketCode", ViewModel.TicketCode },
                                                      {"currentLocationCode", ViewModel.CurrentLocationCode }
                                                };

            var result = await App.ApiClient.PostRequest<Dictionary<String, String>, OutboundVerifySSCCResult>("mobile/outbound/verifysscc", parameters);
            // The entry is cleared after the server answers but before the result is checked, so a
            // rejected barcode must be scanned again.
            ssccEntry.Text = "";
            if (result.Success)
            {
                SvAlert.ShowTempAlert("SSCC code succesvol gescanned");
                ViewModel.SSCC = result.SSCC;
                // The selection follows the stock line the server matched to the barcode, which
                // may differ from the line the user had selected. Find returns null if no view
                // model has that id, and the next line then throws.
                ViewModel.TicketStockLineViewModel = ViewModel.TicketStockLineViewModels.Find(tsl => tsl.TicketStockLine.TicketStockLineId == result.TicketStockLine.TicketStockLineId);
                ViewModel.TicketStockLineViewModel.ScannedUnits.BindTicketstockLine(result.TicketStockLine, result.ScannedUnits);
            }
            else
            {
                await DisplayAlert("error", result.Error, "ok");
            }


        }

        void RefreshUi()
        {
            Title = Inbound.GetArticleCode() + " " + Inbound.Description;

            // Raises a change for the name of the page type, which no binding shown here listens
            // to.
            OnPropertyChanged(nameof(OutboundPage));
        }

        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Casting with as yields null for a deselection or for an item of another type, and
            // reading Number then throws.
            UnitInspection unitInspection = e.SelectedItem as UnitInspection;

            // A failed removal only shows a short alert; the scanned-state check below still runs.
            var success = await App.ApiClient.GetRequest<Result>($"mobile/outbound/removescan?ticketcode={ViewModel.TicketCode}&unitNumber={unitInspection.Number}");
            if (!success.Success) { SvAlert.ShowTempAlert(success.Error); }

            var ssccAreScanned = await App.ApiClient.GetRequest<Result>("mobile/outbound/verifysccsscanned?ticketcode=" + ViewModel.TicketCode + "&ssccNumber=" + ViewModel.SSCC);
            // The button is shown on success and hidden only on that exact error text; any other
            // error leaves its visibility unchanged.
            if (ssccAreScanned.Success && moveButton.IsVisible == false)
            {
                moveButton.IsVisible = true;
            }
            else if(ssccAreScanned.Error == "Unverzonde ssccs aanwezig" && moveButton.IsVisible == true)
            {
                moveButton.IsVisible = false;
            }

        }

        void up_Pressed(object sender, EventArgs e)
        {
            // Steps the selection one line back; up and down differ only in the sign of the
            // offset.
            ViewModel.TicketStockLineViewModel = ViewModel.TicketStockLineViewModels.MoveToCurrent(ViewModel.TicketStockLineViewModel, -1);
        }

        void down_Pressed(object sender, EventArgs e)
        {
            ViewModel.TicketStockLineViewModel = ViewModel.TicketStockLineViewModels.MoveToCurrent(ViewModel.TicketStockLineViewModel, +1);
        }

    }
}
