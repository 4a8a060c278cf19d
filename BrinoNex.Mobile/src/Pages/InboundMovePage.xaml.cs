/*
 * Moves the units of a ticket's stock lines to storage locations by scanning. The user picks a
 * stock line, scans a pallet code or a set of labels into ssccEntry, and gives a location in
 * locationEntry. createMovement may then ask for a temperature, sends the movement through
 * UnitMovementService and acts on the answer "true", "false" or "showlabel". The handlers share
 * selectedLocation, holdLocation, labelScanOneTime, scanLabels and scannedUnits. SelectedTicket
 * must be set before the page appears, because OnAppearing and the scan handlers read it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Helpers;
using BrinoNex.Mobile.Repositories;
using BrinoNex.Mobile.Services;
using BrinoNex.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InboundMovePage : ContentPage
    {
        /// <summary>
        /// When true, the chosen location is kept after each move, so the next complete scan moves
        /// straight to it; holdButton toggles it.
        /// </summary>
        private bool holdLocation;
        /// <summary>
        /// Set by a "showlabel" answer so that a Move ticket uses label scanning for the next
        /// movement only; createMovement clears it when it builds that movement.
        /// </summary>
        private bool labelScanOneTime;
        /// <summary>
        /// Last temperature entered in TemperaturePage; moves that don't ask for a temperature send
        /// this value again.
        /// </summary>
        private decimal lastTemp;
        /// <summary>
        /// Successful moves paired with the Id of their ticket stock line; a list rather than a
        /// dictionary, so one line can hold many moves.
        /// </summary>
        private readonly List<KeyValuePair<int, UnitMovementViewModel>> scannedUnits = new List<KeyValuePair<int, UnitMovementViewModel>>();
        private List<ScanLabelViewModel> scanLabels;
        /// <summary>
        /// Null means no location has been chosen yet; createMovement then looks up the text of
        /// locationEntry itself.
        /// </summary>
        private ApiLocation selectedLocation;
        private ApiTicket selectedTicket;
        private TicketStockLineViewModel selectedTicketStockLine;
        private ObservableCollection<TicketStockLineViewModel> ticketStockLineViewModels = new ObservableCollection<TicketStockLineViewModel>();
        /// <summary>
        /// Frame colour read once after InitializeComponent, so the red and green flashes can put
        /// it back.
        /// </summary>
        private Color ssccFrameColor;

        public InboundMovePage()
        {
            // BindingContext is the page itself, so the XAML binds to these properties; ssccFrame
            // exists only after InitializeComponent, so its colour is read last.
            ScanLabels = new List<ScanLabelViewModel>();
            BindingContext = this;
            InitializeComponent();
            ssccFrameColor = ssccFrame.BackgroundColor;
        }

        /// <summary>
        /// Last location number of the selected line: ".." while it loads and "Onbekend" when none
        /// is found.
        /// </summary>
        public string LastLocation
        {
            get => (string)GetValue(LastLocationProperty);
            set
            {
                SetValue(LastLocationProperty, value);
                OnPropertyChanged(nameof(LastLocation));
            }
        }
        /// <summary>
        /// Height of the scan label row: 160 shows it and 0 hides it.
        /// </summary>
        public float ScanRowHeight
        {
            get => (float)GetValue(ScanRowHeightProperty);
            set
            {
                SetValue(ScanRowHeightProperty, value);
                OnPropertyChanged(nameof(ScanRowHeight));
            }
        }

        public ObservableCollection<TicketStockLineViewModel> TicketStockLineViewModels
        {
            get => ticketStockLineViewModels;
            set
            {
                ticketStockLineViewModels = value;
                OnPropertyChanged("TicketStockLineViewModels");
            }
        }

        public ApiTicket SelectedTicket
        {
            get => selectedTicket;
            set
            {
                selectedTicket = value;
                // Each line is inserted at index 0, so the list shows them in reverse order: lines
                // A, B, C appear as C, B, A.
                foreach (var line in selectedTicket.TicketStockLines)
                {
                    ticketStockLineViewModels.Insert(0, new TicketStockLineViewModel()
                    {
                        TicketStockLine = line
                    });
                }
                // LabelScan tickets show the label row from the start; other tickets keep it
                // hidden until a "showlabel" answer.
                if (selectedTicket.TicketProcessingType == TicketProcessingType.LabelScan)
                {
                    ScanRowHeight = 160;
                    OnPropertyChanged(nameof(ScanLabels));
                }
                else
                {
                    ScanRowHeight = 0;
                }

                OnPropertyChanged("TicketStockLineViewModels");
                OnPropertyChanged("SelectedTicket");
            }
        }

        /// <summary>
        /// Built anew on every read from the moves stored for the selected line, and empty when no
        /// line is selected; a change needs OnPropertyChanged(nameof(ScannedUnits)) to reach the
        /// view.
        /// </summary>
        public List<UnitMovementViewModel> ScannedUnits =>
            selectedTicketStockLine != null
                ? scannedUnits.FindAll(x => x.Key == selectedTicketStockLine.TicketStockLine.Id).Select(x => x.Value)
                    .ToList()
                : new List<UnitMovementViewModel>();

        public List<ScanLabelViewModel> ScanLabels
        {
            get => scanLabels;
            set
            {
                scanLabels = value;
                OnPropertyChanged("ScanLabels");
            }
        }

        public TicketStockLineViewModel SelectedTicketStockLine
        {
            get => selectedTicketStockLine;
            set
            {
                // Changing the line refreshes its move list, starts the lookup of its last
                // location and replaces the label list with empty labels for the new line.
                selectedTicketStockLine = value;
                OnPropertyChanged("SelectedTicketStockLine");
                OnPropertyChanged(nameof(ScannedUnits));

                // setLastLocation only starts a background lookup and returns, so Wait does not
                // block until the location is known.
                setLastLocation(selectedTicketStockLine).Wait();
                createScanLabels(null);
            }
        }

        protected override void OnAppearing()
        {
            // The first line in the list is selected when the page first appears, before any status
            // is loaded; coming back from the height or temperature dialog keeps the line.
            if (TicketStockLineViewModels.Count > 0 && selectedTicketStockLine == null) SelectedTicketStockLine = TicketStockLineViewModels[0];
            // Shown until the background lookup sets the real location.
            LastLocation = "..";
            
            // Fetches line statuses in the background; OnAppearing does not wait for them.
            updateTicketLineStatus();

            base.OnAppearing();

            // Focus goes to the scan entry half a second later, on the main thread, after the page
            // is shown.
            Task.Run(async delegate
            {
                await Task.Delay(500);
                Device.BeginInvokeOnMainThread(delegate { ssccEntry.Focus(); });
            });
        }

        /// <summary>
        /// Fetches the ticket's status per line and attaches each one to the view model with the
        /// same Id; unknown Ids are skipped, and a null or empty answer leaves the old statuses.
        /// createMovement uses the status to decide when to ask for a temperature.
        /// </summary>
        void updateTicketLineStatus()
        {
            Task.Run(async () =>
            {
                var lines = await TicketService.TicketStatus(SelectedTicket.Id);
                if (lines == null || lines.Count <= 0) return;
                
                foreach (var statusLine in lines)
                {
                    var ticketLine = TicketStockLineViewModels.FirstOrDefault(x => x.TicketStockLine.Id == statusLine.Id);
                    if (ticketLine == null) continue;
                    
                    ticketLine.TicketLineStatus = statusLine;

                    // Only the selected line's shown location is refreshed from the new status.
                    if (ticketLine == selectedTicketStockLine) await setLastLocation(ticketLine);
                }
            });
        }

        /// <summary>
        /// Looks up the last location of the given line on a background task and writes it to
        /// LastLocation on the main thread.
        /// </summary>
        private async Task setLastLocation(TicketStockLineViewModel line)
        {
            Task.Run(async () =>
            {
                var location = await LocationsService.LastForStockLine(line.TicketStockLine.Id);

                Device.BeginInvokeOnMainThread(delegate
                {
                    LastLocation = location?.Number ?? "Onbekend";
                    OnPropertyChanged("LastLocation");
                });
            });
        }

        /// <summary>
        /// Runs on the main thread and always replaces scanLabels with a new list. The list stays
        /// empty unless the ticket is LabelScan or a one-time label scan is pending and the line
        /// has start codes. The field is set directly, so the bindings are told only when labels
        /// are created.
        /// </summary>
        private void createScanLabels(string sscc00 = null)
        {
            Device.BeginInvokeOnMainThread(delegate
            {
                scanLabels = new List<ScanLabelViewModel>();
                if (SelectedTicket != null && selectedTicketStockLine != null)
                {
                    if (SelectedTicket.TicketProcessingType == TicketProcessingType.LabelScan || labelScanOneTime)
                    {
                        if (!string.IsNullOrWhiteSpace(selectedTicketStockLine.TicketStockLine.ArticleLabelStartCode))
                        {
                            // Spaces are removed before the split: "00, 2D,01" gives the start
                            // codes "00", "2D" and "01".
                            var labels = selectedTicketStockLine.TicketStockLine.ArticleLabelStartCode
                                .Replace(" ", "").Split(',');
                            foreach (var label in labels)
                            {
                                var scanLabel = new ScanLabelViewModel()
                                {
                                    StartCode = label
                                };
                                // A given code fills the "00" label ahead of time, with "00" put
                                // in front when it doesn't already start with it: "123" becomes
                                // "00123", while "00123" stays as it is.
                                if (!string.IsNullOrWhiteSpace(sscc00) && label.Equals("00"))
                                {
                                    scanLabel.Barcode = (!sscc00.StartsWith("00") ? "00" : "") + sscc00;
                                }

                                scanLabels.Add(scanLabel);
                            }

                            showToScan();
                            OnPropertyChanged("ScanLabels");
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Selects the line above; on the first row nothing happens.
        /// </summary>
        private void up_Pressed(object sender, EventArgs e)
        {
            if (selectedTicketStockLine != null && SelectedTicket.TicketStockLines.Count > 0)
            {
                var index = TicketStockLineViewModels.IndexOf(selectedTicketStockLine);
                if (index > 0) SelectedTicketStockLine = TicketStockLineViewModels[index - 1];
            }
        }

        private void down_Pressed(object sender, EventArgs e)
        {
            if (selectedTicketStockLine != null && SelectedTicket.TicketStockLines.Count > 0)
            {
                var index = TicketStockLineViewModels.IndexOf(selectedTicketStockLine);
                // The last index is taken from SelectedTicket.TicketStockLines.Count; on that row
                // nothing happens.
                if (index > -1 && index < SelectedTicket.TicketStockLines.Count - 1)
                    SelectedTicketStockLine = TicketStockLineViewModels[index + 1];
            }
        }

        private void moveButton_Pressed(object sender, EventArgs e)
        {
            createMovement();
        }

        /// <summary>
        /// Two modes: a Move ticket without a pending label scan takes one pallet code, and every
        /// other case fills labels one scan at a time.
        /// </summary>
        private void ssccEntry_Completed(object sender, EventArgs e)
        {
            if (ssccEntry.Text.Length > 0)
            {
                if (SelectedTicket.TicketProcessingType == TicketProcessingType.Move && !labelScanOneTime)
                {
                    // After CheckPalletInput, a code shorter than 18 characters (the length of an
                    // SSCC) is rejected with a beep and the entry is cleared.
                    ssccEntry.Text = InputHelper.CheckPalletInput(ssccEntry.Text);
                    if (ssccEntry.Text.Length < 18)
                    {
                        ssccEntry.Text = "";
                        ssccEntry.Focus();
                        ((App)Application.Current).Beep(1);
                        return;
                    }

                    // With a held location the move is sent at once; otherwise the user is asked
                    // for a location first.
                    if (selectedLocation != null && holdLocation)
                    {
                        createMovement();
                    }
                    else
                    {
                        locationEntry.Focus();
                    }
                }
                else
                {
                    ssccEntry.Text = InputHelper.StripChars(ssccEntry.Text);

                    var foundLabel = false;
                    // A scan fills the first empty label whose start code it begins with. Any later
                    // labels with the same start code are left for the next scans.
                    foreach (var label in ScanLabels)
                    {
                        if (!ssccEntry.Text.StartsWith(label.StartCode) || !string.IsNullOrWhiteSpace(label.Barcode)) continue;
                        
                        label.Barcode = ssccEntry.Text;
                        foundLabel = true;
                        break;
                    }

                    // A scan that matched no start code but is longer than 10 characters goes to
                    // the first label whose start code is "2d", in any case, even when that label
                    // already holds a barcode.
                    if (!foundLabel)
                    {
                        if (scanLabels.Any(x => x.StartCode.ToLower().Equals("2d")) &&
                            ssccEntry.Text.Length > 10)
                        {
                            var label = scanLabels.Find(x => x.StartCode.ToLower().Equals("2d"));
                            if (label != null) label.Barcode = ssccEntry.Text;
                        }
                    }

                    OnPropertyChanged("ScanLabels");
                    showToScan();

                    // Moves on once every label has a barcode; TrueForAll also holds for an empty
                    // list, so a line without start codes moves on after one scan.
                    if (ScanLabels.TrueForAll(x => !string.IsNullOrWhiteSpace(x.Barcode)))
                    {
                        if (selectedLocation != null && holdLocation)
                        {
                            createMovement();
                        }
                        else
                        {
                            locationEntry.Focus();
                        }
                    }
                    else
                    {
                        // Clears the entry so the next label can be scanned.
                        ssccEntry.Text = "";
                        ssccEntry.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// The placeholder names the start code of the first label still empty; when all labels are
        /// filled, it keeps its last text.
        /// </summary>
        private void showToScan()
        {
            if (scanLabels != null)
                foreach (var lbl in scanLabels)
                {
                    if (string.IsNullOrWhiteSpace(lbl.Barcode))
                    {
                        ssccEntry.Placeholder = "Scan een label met " + lbl.StartCode;
                        break;
                    }
                }
        }

        /// <summary>
        /// Resolves the typed location. A location with a Height above 0 is passed through
        /// AskHeightPage, and the location it returns is the one used.
        /// </summary>
        private async void locationEntry_Completed(object sender, EventArgs e)
        {
            selectedLocation = LocationRepository.Find(locationEntry.Text);
            if (selectedLocation != null)
            {
                if (selectedLocation.Height > 0)
                {
                    selectedLocation = await AskHeightPage.Show(selectedLocation);
                }

                locationEntry.Text = selectedLocation.Number;

                // Sends the move if something has been scanned or labels exist; otherwise focus
                // goes back to the scan entry.
                if (ssccEntry.Text.Length > 0 || (scanLabels != null && scanLabels.Count > 0))
                {
                    createMovement();
                }
                else
                {
                    ssccEntry.Focus();
                }
            }
            else
            {
                // An unknown location leaves selectedLocation null and clears the entry.
                await Application.Current.MainPage.DisplayAlert("Locatie niet gevonden",
                    "Helaas, de locatie " + locationEntry.Text + " is niet gevonden", "Ok");
                locationEntry.Text = "";
            }
        }

        private void holdButton_Pressed(object sender, EventArgs e)
        {
            // The danger style marks a held location. Releasing the hold drops the location so the
            // next move needs a new one.
            holdLocation = !holdLocation;
            holdButton.Style = holdLocation
                ? (Style) Application.Current.Resources["dangerButton"]
                : (Style) Application.Current.Resources["primaryButton"];

            if (!holdLocation)
            {
                selectedLocation = null;
                locationEntry.Text = "";
                locationEntry.Focus();
            }
        }

        /// <summary>
        /// Steps in order: resolve the location, ask for a temperature when due, build the
        /// movement, send it in the background and act on the server's answer.
        /// </summary>
        private async void createMovement()
        {
            if (selectedLocation == null)
            {
                selectedLocation = LocationRepository.Find(locationEntry.Text);
                if (selectedLocation == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Locatie niet gevonden",
                        "Helaas, de locatie " + locationEntry.Text + " is niet gevonden", "Ok");
                    return;
                }

                locationEntry.Text = selectedLocation.Number;
            }

            // A temperature is asked for when the unit count is a multiple of 6, including 0.
            // Counts 0, 6 and 12 ask, while 5 reuses lastTemp. Without a status the count comes
            // from outbound view models holding an ApiUnitOutbound; with one it is LoadedUnits.
            if (SelectedTicketStockLine.TicketLineStatus == null)
            {
                var outboundUnits = SelectedTicketStockLine.UnitOutboundViewModels?.Count(x => x.ApiUnitOutbound != null) ?? 0;
                if (outboundUnits % 6 == 0 || outboundUnits == 0)
                {
                    await TemperaturePage.Ask((temp) => lastTemp = temp);
                }
            }
            else
            {
                if (SelectedTicketStockLine.TicketLineStatus.LoadedUnits % 6 == 0 ||
                    SelectedTicketStockLine.TicketLineStatus.LoadedUnits == 0)
                {
                    await TemperaturePage.Ask((temp) => lastTemp = temp);
                }
            }

            // Only sends when a code was typed or every label has a barcode.
            if (ssccEntry.Text.Length > 0 ||
                (scanLabels != null && scanLabels.TrueForAll(x => !string.IsNullOrWhiteSpace(x.Barcode))))
            {
                if (selectedLocation != null)
                {
                    // A LabelScan ticket, or the one move after a "showlabel" answer, sends the
                    // labels. The one-time request is cleared once this move is sent, so the next
                    // pallet goes back to the ticket's normal flow.
                    var labelMove = selectedTicket.TicketProcessingType == TicketProcessingType.LabelScan || labelScanOneTime;
                    // labelMove is read before the flag is cleared, so this move still counts as a
                    // label move.
                    labelScanOneTime = false;

                    var unitMovementViewModel = new UnitMovementViewModel()
                    {
                        UnitMovement = new ApiUnitMovement
                        {
                            TicketStockLine_Id = SelectedTicketStockLine.TicketStockLine.Id, Barcode = ssccEntry.Text,
                            Location_Id = selectedLocation.Id, Temp = lastTemp
                        },
                        LocationName = locationEntry.Text
                    };
                    
                    if (labelMove)
                    {
                        // In label mode the move's barcode is the label whose start code is "00",
                        // or else the "2d" label, or else the scanned code. All label barcodes also
                        // travel in ScanLabelBarcodes, joined with "##" in the order of scanLabels.
                        unitMovementViewModel.UnitMovement.Barcode = 
                            scanLabels.FirstOrDefault(x => x.StartCode.Equals("00"))?.Barcode ?? scanLabels.Find(x => x.StartCode.ToLower().Equals("2d"))?.Barcode ?? ssccEntry.Text;

                        // Labels "00"→"00123" and "01"→"0456" give "00123##0456"; an empty barcode
                        // leaves nothing between its separators.
                        unitMovementViewModel.UnitMovement.ScanLabelBarcodes = string.Join("##", scanLabels.Select(x => x.Barcode));
                    }

                    ((App) Application.Current).History.LastLocation = selectedLocation.Number;
                    ((App) Application.Current).History.LastSSCC = ssccEntry.Text;

                    // The call and the handling of its answer run off the main thread; every UI
                    // change below is sent back with BeginInvokeOnMainThread.
                    await Task.Run(async delegate
                    {
                        var result = await UnitMovementService.PutUnitMovement(unitMovementViewModel.UnitMovement);

                        // A null answer does nothing more: the entries, labels and location stay
                        // as they were.
                        if (result != null)
                        {
                            // Labels are emptied after every answer; a "showlabel" answer fills
                            // them again below.
                            createScanLabels();
                            // On Move tickets the label row is hidden again after each answer;
                            // "showlabel" opens it again.
                            if (selectedTicket.TicketProcessingType == TicketProcessingType.Move)
                            {
                                Device.BeginInvokeOnMainThread(delegate
                                {
                                    if (ScanRowHeight > 0) ScanRowHeight = 0;
                                });
                            }

                            switch (result)
                            {
                                // Rejected: a beep and a red frame for three seconds, then the
                                // scan is cleared; the location stays only when it is held.
                                case "false":
                                    ((App) Application.Current).Beep(1);
                                    Device.BeginInvokeOnMainThread(async delegate
                                    {
                                        var originalColor = ssccFrameColor;
                                        ssccFrame.BackgroundColor = Color.Red;
                                        await Task.Delay(3000);
                                        ssccFrame.BackgroundColor = originalColor;
                                        ssccEntry.Text = "";
                                        if (!holdLocation)
                                        {
                                            locationEntry.Text = "";
                                            selectedLocation = null;
                                        }

                                        ssccEntry.Focus();
                                    });
                                    break;
                                // Accepted: the move is stored under its line, the entries are
                                // reset, and the frame turns green for three seconds.
                                case "true":
                                    unitMovementViewModel.Success = true;
                                    Device.BeginInvokeOnMainThread(async delegate
                                    {
                                        // A move is recorded under the line it was sent for.
                                        scannedUnits.Add(
                                            new KeyValuePair<int, UnitMovementViewModel>(
                                                unitMovementViewModel.UnitMovement.TicketStockLine_Id,
                                                unitMovementViewModel));
                                        ssccEntry.Text = "";
                                        if (!holdLocation)
                                        {
                                            locationEntry.Text = "";
                                            selectedLocation = null;
                                        }

                                        OnPropertyChanged("ScannedUnits");
                                        ssccEntry.Focus();

                                        var originalColor = ssccFrameColor;
                                        ssccFrame.BackgroundColor = Color.DarkSeaGreen;
                                        await Task.Delay(3000);
                                        ssccFrame.BackgroundColor = originalColor;
                                    });
                                    // Refreshes the statuses so LoadedUnits is current for the
                                    // next temperature check.
                                    updateTicketLineStatus();
                                    break;
                                // The next scan for this line goes through label scanning, with
                                // the "00" label already filled from the barcode just sent. Any
                                // other answer text is ignored.
                                case "showlabel":
                                    ((App) Application.Current).Beep(1);
                                    labelScanOneTime = true;
                                    Device.BeginInvokeOnMainThread(async delegate
                                    {
                                        ScanRowHeight = 160;
                                        createScanLabels(unitMovementViewModel.UnitMovement.Barcode);
                                    });
                                    updateTicketLineStatus();
                                    break;
                            }
                        }
                    });
                }
            }
        }
    }
}
