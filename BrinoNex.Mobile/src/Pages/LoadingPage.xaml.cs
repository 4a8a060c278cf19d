/*
 * A Xamarin.Forms page that fetches the tickets waiting to be checked, lets the user pick one,
 * then scan pallet SSCCs and confirm each one at the ticket's dock location. OnAppearing loads the
 * tickets. The load button switches to the scan view and seeds the list with pallets already
 * scanned. Scanning an SSCC asks TicketService.Check and keeps the reply in lastLoadResponse. The
 * location entry only acts while that reply is held: it checks the dock, calls
 * TicketService.Confirm and updates loadedSSCCs and the Loaded count. All handlers share
 * selectedTicket, lastLoadResponse and loadedSSCCs.
 */
using Newtonsoft.Json;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Helpers;
using BrinoNex.Mobile.Repositories;
using BrinoNex.Mobile.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ContentPage
    {
        /// <summary>
        /// A plain List raises no change events, so each update rebinds unitsListView.ItemsSource
        /// to make the view redraw.
        /// </summary>
        private List<LoadedSSCCViewModel> loadedSSCCs = new List<LoadedSSCCViewModel>();
        private ObservableCollection<ApiTicket> tickets;
        private ApiCheckTicket selectedTicket;
        /// <summary>
        /// Holds the reply to a valid SSCC check until the location step uses it. While it is null,
        /// LocationEntry_OnCompleted ignores input.
        /// </summary>
        private ApiLoadResponse lastLoadResponse;

        public LoadingPage()
        {
            // Setting the page as its own binding context lets the XAML bind to SelectedTicket.
            BindingContext = this;
            InitializeComponent();
            unitsListView.ItemsSource = loadedSSCCs;
        }

        public ApiCheckTicket SelectedTicket
        {
            get { return selectedTicket; }
            set
            {
                selectedTicket = value;
                // Raising the change lets bindings in the XAML follow a selection made in code,
                // such as the first ticket chosen in OnAppearing.
                OnPropertyChanged("SelectedTicket");
                if (selectedTicket != null)
                {
                    Console.WriteLine("SelectedTicket: " + selectedTicket.Number);
                }
            }
        }

        protected override void OnAppearing()
        {
            ticketsListView.IsVisible = true;
            unitsStackLayout.IsVisible = false;
            // The fetch runs on a pool thread, so every view change below is posted back to the
            // main thread. A null result leaves the current ticket list in place.
            Task.Run(async () =>
            {
                await Task.Delay(250);
                var apiTickets = await TicketService.ForCheck();
                if (apiTickets != null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // A fresh list drops pallets from an earlier ticket. The units list view
                        // is rebound to it when Laden is pressed and after a confirm.
                        loadedSSCCs = new List<LoadedSSCCViewModel>();
                        ticketsListView.ItemsSource = apiTickets;
                        if (apiTickets.Count > 0)
                        {
                            // When tickets come back, the first one is preselected, so the load
                            // button works without a tap. An empty result leaves the earlier
                            // selection as it was.
                            SelectedTicket = apiTickets[0];
                        }
                    });                    
                }
            });
        }

        private void loadButton_OnPressed(object sender, EventArgs e)
        {
            if (selectedTicket != null)
            {
                ticketsListView.IsVisible = false;
                unitsStackLayout.IsVisible = true;
                TitleLabel.Title = $"Laden {selectedTicket.Number}";
                // Each insert goes to index 0, so the pallets appear in reverse of their order on
                // the ticket, and later confirmations land on top.
                foreach (var Pallet in selectedTicket.Pallets.Where(X => X.Scanned))
                {
                    loadedSSCCs.Insert(0, new LoadedSSCCViewModel { SSCC = Pallet.SSCC, Colli = Pallet.Colli });
                }
                CurrentState.Text = $"{selectedTicket.Loaded}/{selectedTicket.Total}";
                unitsListView.ItemsSource = null;
                unitsListView.ItemsSource = loadedSSCCs;
                ssccEntry.Focus();
            }
        }

        private async void SsccEntry_OnCompleted(object sender, EventArgs e)
        {
            if (selectedTicket != null)
            {
                var inputResult = InputHelper.CheckPalletInput(ssccEntry.Text);
                ssccEntry.BackgroundColor = Color.White;
                // An empty or whitespace result from the input helper drops the scan without a
                // server call.
                if (!string.IsNullOrWhiteSpace(inputResult))
                {
                    var loadResult = await TicketService.Check(new ApiLoadRequest
                    {
                        Ticket_Id = selectedTicket.Id,
                        SSCC = inputResult
                    });
                    lastLoadResponse = loadResult;
                    if (lastLoadResponse.Valid)
                    {
                        colliLabel.Text = $"{lastLoadResponse.Colli} colli";
                        locationEntry.Focus();
                    }
                    else
                    {
                        DisplayAlert("Laden", lastLoadResponse.Message, "Ok");
                        ssccEntry.Text = "";
                        ssccEntry.Focus();
                        ssccEntry.BackgroundColor = Color.Orange;
                        // Clearing the reply keeps a rejected SSCC from reaching the confirm step.
                        lastLoadResponse = null;
                    }
                }
            }
        }

        private async void LocationEntry_OnCompleted(object sender, EventArgs e)
        {
            if (lastLoadResponse != null)
            {
                locationEntry.BackgroundColor = Color.White;
                var currentLocation = LocationRepository.Find(locationEntry.Text);
                // The scanned location must be known to the repository and must equal the ticket's
                // dock. On a mismatch the reply is kept, so only the location has to be scanned
                // again.
                if (currentLocation != null && currentLocation.Id == selectedTicket.DockLocation_Id)
                {
                    var confirmRequest = new ApiLoadConfirm();
                    confirmRequest.Ticket_Id = selectedTicket.Id;
                    confirmRequest.SSCC = ssccEntry.Text;
                    var confirmResult = await TicketService.Confirm(confirmRequest);
                    if (confirmResult.Valid)
                    {
                        ssccEntry.Text = "";
                        locationEntry.Text = "";
                        ssccEntry.Focus();
                        locationEntry.BackgroundColor = Color.White;
                        // Input of 20 or more characters drops its first two and keeps the next
                        // 18. A 22-character scan keeps characters 3 to 20; shorter input is
                        // stored unchanged.
                        var sscc = (confirmRequest.SSCC.Length >= 20) ? confirmRequest.SSCC.Substring(2, 18) : confirmRequest.SSCC;
                        // The duplicate check means confirming the same pallet twice adds no
                        // second row and does not raise Loaded again.
                        if (loadedSSCCs.FirstOrDefault(x => x.SSCC.Equals(sscc)) == null)
                        {
                            loadedSSCCs.Insert(0, new LoadedSSCCViewModel { SSCC = sscc, Colli = lastLoadResponse.Colli });
                            selectedTicket.Loaded++;
                        }

                        CurrentState.Text = $"{selectedTicket.Loaded}/{selectedTicket.Total}";
                        unitsListView.ItemsSource = null;
                        unitsListView.ItemsSource = loadedSSCCs;
                    }
                    else
                    {
                        locationEntry.Text = "";
                        ssccEntry.Text = "";
                        ssccEntry.Focus();
                        ssccEntry.BackgroundColor = Color.Orange;
                    }

                    // The reply is cleared after both success and failure, so each confirm needs a
                    // fresh SSCC scan.
                    lastLoadResponse = null;
                }
                else
                {
                    DisplayAlert("Laden", "Dock is not correct", "Ok");
                    locationEntry.Text = "";
                    locationEntry.BackgroundColor = Color.Red;
                    locationEntry.Focus();
                }
            }
        }
    }
}
