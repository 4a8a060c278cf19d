/*
 * Records moves of scanned pallet codes to warehouse locations. The user enters a code in the SSCC
 * entry and a location in the location entry, and when both are known createMovement posts an
 * ApiUnitMovement on a background task. It then flashes the SSCC frame red or green for three
 * seconds on a "false" or "true" reply. The fields selectedLocation and holdLocation are shared by
 * every handler: while hold is on, the chosen location stays set, so each new scan posts at once
 * without asking for a location. Successful moves go to the front of ScannedUnits, and UI work
 * from background tasks returns through Device.BeginInvokeOnMainThread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BrinoNex.Mobile.ViewModels;
using BrinoNex.Mobile.Repositories;
using BrinoNex.Mobile.Services;
using BrinoNex.Mobile.Helpers;
using Xamarin.Essentials;
using BrinoNex.ApiModels;

namespace BrinoNex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MovePage : ContentPage
    {
        /// <summary>
        /// When true, selectedLocation and the location text survive a finished move, so later
        /// scans reuse them; holdButton_Pressed toggles it.
        /// </summary>
        private bool holdLocation;
        /// <summary>
        /// Successful moves, newest first at index 0.
        /// </summary>
        private List<UnitMovementViewModel> scannedUnits;
        /// <summary>
        /// Null until a location is resolved; createMovement then looks it up from the location
        /// entry's text.
        /// </summary>
        private ApiLocation selectedLocation;
        /// <summary>
        /// Taken once after InitializeComponent, so a flash always restores the XAML colour and
        /// never the red or green left by an overlapping flash.
        /// </summary>
        private Color ssccFrameColor;

        public MovePage()
        {
            this.scannedUnits = new List<UnitMovementViewModel>();
            // The page is its own binding context, so the XAML binds to ScannedUnits.
            this.BindingContext = this;

            InitializeComponent();
            // Must follow InitializeComponent, because ssccFrame only exists after it.
            ssccFrameColor = ssccFrame.BackgroundColor;
        }

        /// <summary>
        /// Only assigning a new list raises the notification here; createMovement's in-place Insert
        /// raises it and resets the ListView source itself.
        /// </summary>
        public List<UnitMovementViewModel> ScannedUnits
        {
            get => scannedUnits;
            set
            {
                scannedUnits = value;
                OnPropertyChanged(nameof(ScannedUnits));
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Trims the list to 50 entries. Newest entries sit at the front, so the oldest are
            // dropped: with 53 entries, indices 50 to 52 go.
            if (scannedUnits.Count > 50)
            {
                this.scannedUnits.RemoveRange(50, scannedUnits.Count - 50);
            }

            // Focus is set after a 500 ms wait on a background task and then marshalled back to
            // the main thread.
            Task.Run(async () =>
            {
                await Task.Delay(500);
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.ssccEntry.Focus();
                });
            });
        }

        void moveButton_Pressed(System.Object sender, System.EventArgs e)
        {
            this.createMovement();
        }

        void ssccEntry_Completed(object sender, EventArgs e)
        {
            string sscc = ssccEntry.Text;
            // An empty entry does nothing.
            if (sscc.Length > 0)
            {
                // The code is normalised first. An empty or whitespace result counts as rejected
                // input: the label is cleared, a beep sounds and the SSCC entry is focused again.
                sscc = InputHelper.CheckPalletInput(sscc);
                ssccEntry.Text = sscc;

                if (!String.IsNullOrWhiteSpace(sscc))
                {


                    // With a held location the move is posted straight away.
                    if (this.selectedLocation != null && this.holdLocation)
                    {
                        this.createMovement();
                    }
                    else
                    {
                        // Otherwise the last known location for this code is fetched in the
                        // background for the label, and a null result shows an empty number. Focus
                        // moves to the location entry without waiting for that lookup.
                        Task.Run(async () =>
                        {
                            var i = await LocationsService.LastForSSCC(sscc);
                            var location = i;
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                lastLocationLabel.Text = "Laatste locatie: " + location?.Number;
                            });
                        });
                        this.locationEntry.Focus();
                    }
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lastLocationLabel.Text = "Laatste locatie: ";
                    });
                    ((App)Xamarin.Forms.Application.Current).Beep(1);
                    this.ssccEntry.Focus();
                }
            }
        }

        async void locationEntry_Completed(object sender, EventArgs e)
        {
            var locationText = this.locationEntry.Text;
            this.selectedLocation = LocationRepository.Find(locationText);

            if (this.selectedLocation != null)
            {
                // A location with a positive Height goes through AskHeightPage, and the location
                // it returns replaces the selection.
                if (this.selectedLocation.Height > 0)
                {
                    this.selectedLocation = await AskHeightPage.Show(this.selectedLocation);
                }
                
                this.locationEntry.Text = this.selectedLocation.Number;

                // If a code is already entered, completing the location posts the move; otherwise
                // focus returns to the SSCC entry.
                if (this.ssccEntry.Text.Length > 0)
                {
                    this.createMovement();
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lastLocationLabel.Text = "Laatste locatie: ";
                    });
                    this.ssccEntry.Focus();
                }
            }
            else
            {
                // The alert is awaited before the entry is cleared for another try.
                await App.Current.MainPage.DisplayAlert("Locatie niet gevonden", "Helaas, de locatie " + this.locationEntry.Text + " is niet gevonden", "Ok");
                this.locationEntry.Text = "";
                this.locationEntry.Focus();
            }
        }

        void holdButton_Pressed(object sender, System.EventArgs e)
        {
            this.holdLocation = !this.holdLocation;
            // The button style shows the state: dangerButton while holding, primaryButton
            // otherwise.
            this.holdButton.Style = this.holdLocation
                ? (Style)Application.Current.Resources["dangerButton"]
                : (Style)Application.Current.Resources["primaryButton"];

            // Turning hold off drops the location, so the next scan needs a new one.
            if (!this.holdLocation)
            {
                this.selectedLocation = null;
                this.locationEntry.Text = "";
                this.locationEntry.Focus();
            }
        }

        /// <summary>
        /// Resolves the location if needed, then posts the entered code to it. It returns before
        /// posting when the location cannot be found.
        /// </summary>
        private void createMovement()
        {
            if (this.selectedLocation == null)
            {

                this.selectedLocation = LocationRepository.Find(this.locationEntry.Text);
                if (this.selectedLocation == null)
                {
                    // This alert is not awaited, and the method returns without posting or
                    // resetting focus.
                    App.Current.MainPage.DisplayAlert("Locatie niet gevonden", "Helaas, de locatie " + this.locationEntry.Text + " is niet gevonden", "Ok");
                    return;
                }

                this.locationEntry.Text = this.selectedLocation.Number;
            }

            // With no code, nothing is posted, but focus and the label are still reset below.
            if (this.ssccEntry.Text.Length > 0)
            {
                var unitMovementViewModel = new UnitMovementViewModel()
                {
                    UnitMovement = new ApiUnitMovement()
                    {
                        Barcode = this.ssccEntry.Text,
                        Location_Id = this.selectedLocation.Id,
                    },
                    LocationName = this.locationEntry.Text
                };

                ((App)Xamarin.Forms.Application.Current).History.LastLocation = selectedLocation.Number;
                ((App)Xamarin.Forms.Application.Current).History.LastSSCC = ssccEntry.Text;

                // History already holds this location and code before the reply arrives, because
                // the post runs off the UI thread.
                Task.Run(async () =>
                {
                    var result = await UnitMovementService.PostUnitMovement(unitMovementViewModel.UnitMovement);

                    // The reply is a string, and only "false" and "true" are handled. Null or any
                    // other value leaves the fields as they are and shows no flash.
                    if (result != null && result == "false")
                    {
                        ((App)Xamarin.Forms.Application.Current).Beep(1);
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // The frame's own colour, kept from the start, comes back after the
                            // flash, also when two results flash at once.
                            var originalColor = ssccFrameColor;
                            ssccFrame.BackgroundColor = Color.Red;
                            await Task.Delay(3000);
                            ssccFrame.BackgroundColor = originalColor;
                            this.ssccEntry.Text = "";
                            // A failure also clears the location unless hold is on.
                            if (!this.holdLocation)
                            {
                                this.locationEntry.Text = "";
                                this.selectedLocation = null;
                            }
                            this.ssccEntry.Focus();
                        });
                    }
                    else if (result != null && result == "true")
                    {
                        unitMovementViewModel.Success = true;
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            this.ScannedUnits.Insert(0, unitMovementViewModel);
                            this.ssccEntry.Text = "";
                            if (!this.holdLocation)
                            {
                                this.locationEntry.Text = "";
                                this.selectedLocation = null;
                            }
                            // Setting ItemsSource to null and back makes the ListView re-read the
                            // list after the in-place Insert.
                            this.locationUnitsListView.ItemsSource = null;
                            this.locationUnitsListView.ItemsSource = this.ScannedUnits;
                            OnPropertyChanged(nameof(ScannedUnits));
                            this.ssccEntry.Focus();

                            // The green flash starts after the fields are reset and focused, so
                            // the three-second delay does not block the next scan.
                            var originalColor = ssccFrameColor;
                            ssccFrame.BackgroundColor = Color.DarkSeaGreen;
                            await Task.Delay(3000);
                            ssccFrame.BackgroundColor = originalColor;
                        }
                        );
                    }

                }
                );
            }

            // This runs as soon as the post is scheduled, before any reply comes back.
            this.ssccEntry.Focus();
            Device.BeginInvokeOnMainThread(() =>
            {
                lastLocationLabel.Text = "Laatste locatie: ";
            });
        }
    }
}
