/*
 * Drives the outbound scanning screen for one ticket: each stock line of the selected ticket
 * becomes a line view model holding one unit view model per planned location unit, and the
 * operator steps through those lines and scans pallet codes into ssccEntry. Each accepted scan
 * goes through a repack and limit check in ssccEntry_Completed and is then sent by makeMovement,
 * which posts in the background and reports the server's result string back on the main thread.
 * Line status and already-scanned units are refreshed in the background from the ticket and
 * line-status services, and the UI is updated through property change notifications. Every call
 * that touches controls is marshalled back to the main thread with Device.BeginInvokeOnMainThread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Controls;
using BrinoNex.Mobile.Helpers;
using BrinoNex.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OutboundPage : ContentPage
    {
        /// <summary>
        /// Guards OnAppearing so the first-line selection and status refresh run once per loaded
        /// line set; the TicketStockLineViewModels setter clears it again.
        /// </summary>
        bool isAppeared = false;

        /// <summary>
        /// The page is its own binding source, so the bindable properties declared here are what
        /// the XAML binds to.
        /// </summary>
        public OutboundPage()
        {	
            // BindingContext is set before InitializeComponent so bindings created from the XAML
            // already resolve against this page.
            BindingContext = this;
            InitializeComponent();
            // The frame only exists after InitializeComponent, so its starting color is captured
            // here and used later to undo the green and orange flashes.
            ssccFrameColor = ssccFrame.BackgroundColor;
        }

        /// <summary>
        /// The line the operator is working on; scans are only matched against units of this line.
        /// </summary>
        TicketStockLineViewModel selectedTicketStockLine = new TicketStockLineViewModel();

        /// <summary>
        /// Filled by the SelectedTicket setter, one entry per stock line in ticket order, which
        /// up_Pressed and down_Pressed rely on for indexing.
        /// </summary>
        ObservableCollection<TicketStockLineViewModel> ticketStockLineViewModels = new ObservableCollection<TicketStockLineViewModel>();

        /// <summary>
        /// Last temperature entered by the operator; it stays 0 until asked and is copied into
        /// every movement sent by makeMovement.
        /// </summary>
        decimal lastTemp = 0;

        /// <summary>
        /// Printer cached after the first prompt in the Netto path or the free-choice Colli path,
        /// so later labels in those paths skip the printer page.
        /// </summary>
        ApiPrinter printer;

        /// <summary>
        /// Resting color of the SSCC frame, restored after each 3 second result flash.
        /// </summary>
        Color ssccFrameColor;

        /// <summary>
        /// Alias of TicketStockLineViewModels returning the same collection instance.
        /// </summary>
        public ObservableCollection<TicketStockLineViewModel> StockLineViewModels => TicketStockLineViewModels;

        /// <summary>
        /// Stores the value in the bindable TitleProperty and raises a change notification so bound
        /// views pick it up.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set
            {
                SetValue(TitleProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Replacing the collection marks the page as not yet appeared, so the next OnAppearing
        /// selects the first line and reloads statuses again.
        /// </summary>
        public ObservableCollection<TicketStockLineViewModel> TicketStockLineViewModels
        {
            get { return ticketStockLineViewModels; }
            set
            {
                ticketStockLineViewModels = value;
                isAppeared = false;
                OnPropertyChanged();
            }
        }

        ApiTicket selectedTicket;
        /// <summary>
        /// Setting a ticket appends its stock lines to the existing collection rather than
        /// replacing it, then notifies both the line collection and this property.
        /// </summary>
        public ApiTicket SelectedTicket
        {
            get { return selectedTicket; }
            set
            {
                selectedTicket = value;
                // Each stock line becomes one view model; for a line with 3 location units the
                // view model gets 3 unit entries, each carrying the line's RepackType.
                foreach (ApiTicketStockLine ticketStocklineItem in selectedTicket.TicketStockLines)
                {
                    TicketStockLineViewModel cLine = new TicketStockLineViewModel
                    {
                        TicketStockLine = ticketStocklineItem
                    };

                    // Units start without an ApiUnitOutbound; a unit counts as scanned only once
                    // that is filled in by a scan or by the remote refresh.
                    cLine.UnitOutboundViewModels = new List<UnitOutboundViewModel>();
                    foreach (var stockLineLocationUnit in ticketStocklineItem.TicketStockLineLocationUnits)
                        cLine.UnitOutboundViewModels.Add(new UnitOutboundViewModel
                        {
                            RepackType = ticketStocklineItem.RepackType,
                            ApiTicketLocationUnit = stockLineLocationUnit
                        });

                    ticketStockLineViewModels.Add(cLine);
                }

                OnPropertyChanged("TicketStockLineViewModels");
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Builds a new list on every read: transfer pallets first, then unscanned units (null
        /// outbound sorts false, before true), then scanned ones, capped at 100 entries.
        /// </summary>
        public List<UnitOutboundViewModel> ScannedUnits
        {
            get {
                List<UnitOutboundViewModel> units = new List<UnitOutboundViewModel>();

                // With no selected line or no unit list the getter returns an empty list instead
                // of null, so bound lists never see null.
                if (selectedTicketStockLine != null && selectedTicketStockLine.UnitOutboundViewModels != null)
                    units = selectedTicketStockLine.UnitOutboundViewModels.OrderByDescending(x => x.ApiTicketLocationUnit.IsTransferPallet).ThenBy(x => x.ApiUnitOutbound != null).Take(100).ToList();

				return units; 
			}
        }

        /// <summary>
        /// Changing the line notifies the bindings, starts a background reload of that line's
        /// scanned units, refreshes the line view model and returns focus to the scanner entry.
        /// </summary>
        public TicketStockLineViewModel TicketStockLineViewModel
        {
            get
            {
                return selectedTicketStockLine;
            }
            set
            {
                selectedTicketStockLine = value;
                OnPropertyChanged();
                OnPropertyChanged("SelectedTicketStockLine");
                OnPropertyChanged("ScannedUnits");

                // Runs in the background for the line set here.
                updateTicketStocklineScannedUnits();

                // A null line is accepted here, for example when the collection is empty; only the
                // Update call is skipped.
                if(selectedTicketStockLine != null)
                    selectedTicketStockLine.Update();

                // Focus goes back to the entry so the next hardware scan lands in it without a
                // tap.
                ssccEntry.Focus();
            }
        }

        /// <summary>
        /// Runs its work only on the first appearance after the line set was loaded; returning from
        /// a dialog or child page skips it.
        /// </summary>
        protected override void OnAppearing()
        {
            if (isAppeared == true)
                return;

            isAppeared = true;

            // The selection is delayed 750 ms on a worker task and then applied on the main
            // thread, because the setter touches controls.
            Task.Run(async () =>
            {
                await Task.Delay(750);

                Device.BeginInvokeOnMainThread(() =>
                {
                    if (ticketStockLineViewModels.Count > 0)
                    {
                        TicketStockLineViewModel = ticketStockLineViewModels.ElementAt(0);
                    }
                });

                // The status refresh starts right after the selection is queued, so it may
                // complete before or after the first line is set.
                updateTicketLineStatus();
            });

            // SelectedTicket must already be set before the page appears, since its Number is read
            // here.
            Title = "Uitslag " + SelectedTicket.Number;

            ssccEntry.Focus();
        }

        /// <summary>
        /// Fetches the status of every stock line of the ticket, attaches each status to the
        /// matching line view model by Id, then updates the instruction banner for the selected
        /// line.
        /// </summary>
        void updateTicketLineStatus()
        {
            Task.Run(async () =>
            {
                // Runs on a worker task; a null or empty result leaves existing statuses unchanged
                // but the banner and notifications below still run.
                var stockLineStatusResult = await Mobile.Services.TicketService.TicketStatus(SelectedTicket.Id);
                if (stockLineStatusResult != null && stockLineStatusResult.Count > 0)
                {
                    foreach (var statusLine in stockLineStatusResult)
                    {
                        // Statuses are matched by stock line Id, so a status whose Id is not in
                        // the collection makes First throw on this worker task.
                        var stockLine = TicketStockLineViewModels.First(x => x.TicketStockLine.Id == statusLine.Id);
                        if (stockLine != null)
                        {
                            stockLine.TicketLineStatus = statusLine;
                        }
                    }
                }

                // Banner and notifications must run on the main thread because they change grid
                // rows, labels and bound properties.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (selectedTicketStockLine != null)
                    {
                        selectedTicketStockLine.Update();

                        // A pending next action on the selected line is shown as a banner with a
                        // beep; without one the banner row collapses.
                        if (selectedTicketStockLine.TicketLineStatus?.NextAction != null)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // Height 50 opens the instruction row in the grid; height 0 below
                                // hides it.
                                instructionRow.Height = new GridLength(50);
                                instructionsText.Text = "!! " + selectedTicketStockLine.TicketLineStatus.NextAction.Message + " !!";

                                ((App)App.Current).Beep(1);
                            });
                        } else
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                instructionRow.Height = new GridLength(0);
                                instructionsText.Text = "";
                            });
                        }

                    }
                    // Raised for the whole collection and for ScannedUnits so bound lists re-read
                    // statuses and the ordering of scanned units.
                    OnPropertyChanged("TicketStockLineViewModels");
                    OnPropertyChanged("ScannedUnits");
                });
            });

        }

        /// <summary>
        /// Pulls the units already registered on the server for the selected line and marks the
        /// matching local units as scanned, so the screen reflects scans done elsewhere.
        /// </summary>
        void updateTicketStocklineScannedUnits()
        {
            // The line is captured before the task starts, so a quick change of selection does not
            // redirect results to another line.
            var line = TicketStockLineViewModel;
            Task.Run(async () =>
            {
                try
                {
                    // Any exception from the call or the matching is caught below and ignored, so
                    // a failed refresh leaves the units as they were.
                    var remoteLocationUnits = await Mobile.Services.TicketLineStatusService.Detail(line.TicketStockLine.Id);
                    if (remoteLocationUnits != null){
                        foreach (var remoteUnit in remoteLocationUnits)
                        {
                            // Only an unscanned unit with the same SSCC is taken, so two remote
                            // entries with one SSCC fill two local units in list order instead of
                            // overwriting one.
                            var stockLineLocationUnit =
                                line.UnitOutboundViewModels.Find(x => x.ApiTicketLocationUnit.LocationUnit.SSCC.Equals(remoteUnit.SSCC) && x.ApiUnitOutbound == null);
                            if (stockLineLocationUnit != null)
                            {
                                // The outbound is rebuilt from the remote unit's figures, with the
                                // remote Id used as both Id and LocationUnit_Id, and the line's
                                // repack type.
                                stockLineLocationUnit.ApiUnitOutbound = new ApiUnitOutbound()
                                {
                                    Barcode = remoteUnit.SSCC,
                                    Bruto = remoteUnit.Bruto,
                                    Colli = (int)remoteUnit.ColliAmount,
                                    LocationUnit_Id = remoteUnit.Id,
                                    Netto = remoteUnit.Netto,
                                    Id = remoteUnit.Id,
                                    RepackType = line.TicketStockLine.RepackType
                                };

                                // The remote transfer flag overrides the planned one, which moves
                                // the unit within the ScannedUnits ordering.
                                stockLineLocationUnit.ApiTicketLocationUnit.IsTransferPallet = remoteUnit.IsTransfer;
                                stockLineLocationUnit.Update();
                            }
                        }

                        // Statuses are reloaded only when the server returned a unit list; a null
                        // result skips it.
                        updateTicketLineStatus();
                    }
                }
                catch { }
            });
        }

        /// <summary>
        /// Moves the selection one line up; on the first line (index 0) nothing changes, but focus
        /// still returns to the entry.
        /// </summary>
        void up_Pressed(object sender, EventArgs e)
        {
            if (selectedTicketStockLine != null && SelectedTicket.TicketStockLines.Count > 0)
            {
                var stockLineIndex = TicketStockLineViewModels.IndexOf(selectedTicketStockLine);
                // IndexOf returns -1 for a line not in the collection, which this check also
                // rejects.
                if (stockLineIndex > 0)
                {
                    TicketStockLineViewModel = TicketStockLineViewModels.ElementAt(stockLineIndex - 1);
                }
            }

            ssccEntry.Focus();
        }

        /// <summary>
        /// Moves the selection one line down; the upper bound comes from the ticket's stock line
        /// count, e.g. with 4 lines index 3 stays put.
        /// </summary>
        void down_Pressed(object sender, EventArgs e)
        {
            if (selectedTicketStockLine != null && SelectedTicket.TicketStockLines.Count > 0)
            {
                var stockLineIndex = TicketStockLineViewModels.IndexOf(selectedTicketStockLine);
                // Index -1 (line not found) is rejected, and the last index is Count - 1.
                if (stockLineIndex > -1 && stockLineIndex < SelectedTicket.TicketStockLines.Count - 1)
                {
                    TicketStockLineViewModel = TicketStockLineViewModels.ElementAt(stockLineIndex + 1);
                }
            }

            ssccEntry.Focus();
        }

        /// <summary>
        /// The button runs the same path as pressing enter in the entry.
        /// </summary>
        void moveButton_Pressed(object sender, EventArgs e)
        {
            ssccEntry_Completed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handles one scanned code: matches it to a unit of the selected line, applies
        /// temperature, transfer, repack and limit rules, and hands accepted scans to makeMovement.
        /// </summary>
        async void ssccEntry_Completed(object sender, EventArgs e)
        {
            // Empty input does nothing, not even clearing or refocusing the entry.
            if (!string.IsNullOrEmpty(ssccEntry.Text))
            {
                // check if input code is temperatuur starting code, 
                // if so then show temperatuur dialog and return
                if (ssccEntry.Text.Equals("temp"))
                {
                    // The literal code temp opens the printer page and then the temperature
                    // prompt, then clears the entry without matching any pallet.
                    await PrinterPage.Show();
                    await TemperaturePage.Ask((temp) => lastTemp = temp);
                    ssccEntry.Text = "";
                    return;
                }

                // check if we have a correct PALxxxxx input, otherwise it will be corrected.
                ssccEntry.Text = InputHelper.CheckPalletInput(ssccEntry.Text);

				// Get scanned pallet by its SSCC value.
				string scannedCode = ssccEntry.Text;
				((App)App.Current).History.LastSSCC = scannedCode;								

				// check if its correct by comparing the SSCC with the scanned NVE code.
				var selectedTicketStocklineLocationUnit =
                    TicketStockLineViewModel.UnitOutboundViewModels.Find(x => x.ApiTicketLocationUnit.LocationUnit.SSCC.Equals(scannedCode));
                // A code not found among the selected line's units takes the wrong-pallet path
                // below, even when it belongs to another line of the same ticket.
                if (selectedTicketStocklineLocationUnit != null)
                {
                    // Read Temperatuur if needed
                    int sumColli = TicketStockLineViewModels.Sum(x => (x.TicketLineStatus != null ? x.TicketLineStatus.LoadedUnits : 0));
                    // The sum is of LoadedUnits over all lines, so at 0, 6 or 12 loaded units the
                    // temperature is asked before this scan, while at 5 it is not.
                    if ((sumColli % 6 == 0) || (sumColli == 0))
                        await TemperaturePage.Ask((temp) => lastTemp = temp);

                    // A pending PrepareForTransfer action takes priority over the transfer and repack handling.
                    // It sends the planned colli, bruto and netto through Prepare instead of
                    // PostUnitOutbound.
                    if (selectedTicketStockLine.TicketLineStatus?.NextAction != null && selectedTicketStockLine.TicketLineStatus.NextAction.Action == ApiActionType.PrepareForTransfer)
                    {
                        makeMovement(false, 0, (int)selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.Colli, 
                                         selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.Bruto, 
                                         selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.Netto, ApiRepackType.None, 
                                         (ApiUnitOutbound api) => Mobile.Services.UnitOutboundService.Prepare(api));
                    } 
                    else 
                    {
                        // Transfer pallets are never moved here; scanning one only shows the
                        // wrong-pallet message.
                        if (selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.IsTransferPallet == false)
                        {
                            // handle repack type.
                            ApiRepackType repackType = (TicketStockLineViewModel.TicketStockLine.FreeChoice ? TicketStockLineViewModel.TicketStockLine.RepackType : selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.RepackType);
                            // A free-choice line takes the repack type from the line, otherwise
                            // each unit's own repack type decides.
                            switch (repackType)
                            {
                                case ApiRepackType.Netto:
                                    {
                                        if (TicketStockLineViewModel.TicketStockLine.FreeChoice)
                                        {
                                            // E.g. loaded netto 800 plus a 300 netto pallet on a
                                            // line with MaxNetto 1000 gives 1100, so the scan is
                                            // refused with a beep and an alert.
                                            if ((TicketStockLineViewModel.TicketLineStatus?.LoadedNetto ?? 0) + selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.Netto > TicketStockLineViewModel.TicketStockLine.MaxNetto)
                                            {
                                                ((App)App.Current).Beep(1);
                                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Te veel gewicht", $"Pallet kan niet gescant worden, het gewicht komt boven de maximale netto kilo's van {TicketStockLineViewModel.TicketStockLine.MaxNetto}", "Ok");
                                                break;
                                            } 

                                            // makes movement to ticket
                                            makeMovement(false, 0, (int)selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.Colli,
                                                                   selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.Bruto,
                                                                   selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.Netto, ApiRepackType.None,
                                                                   (ApiUnitOutbound api) => Mobile.Services.UnitOutboundService.PostUnitOutbound(api));
                                            break;
                                        }
                                        
                                        // Without free choice a netto repack sends only the unit's
                                        // netto, with zero colli and bruto, and asks for a printer
                                        // since a new label is generated.
                                        var netto = selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.Netto;
                                        
                                        // The printer is asked only when none is cached;
                                        // cancelling the page returns null and the scan is dropped
                                        // without a movement.
                                        if(printer == null)
                                            printer = await PrinterPage.Show();
                                        if (printer == null)
                                            break;

                                        // generateSSCC true with the printer Id and repack Netto;
                                        // the colli and bruto sent are 0.
                                        makeMovement(true, printer.Id, 0,
                                                               0,
                                                               netto, ApiRepackType.Netto,
                                                               (ApiUnitOutbound api) => Mobile.Services.UnitOutboundService.PostUnitOutbound(api));
                                        
                                        break;
                                    }
                                case ApiRepackType.Colli:
                                    {
                                        if (TicketStockLineViewModel.TicketStockLine.FreeChoice)
                                        {
                                            // check if colli amount + this colli amount is higher than the unit amount.
                                            if ((TicketStockLineViewModel.TicketLineStatus?.LoadedColli ?? 0) + selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.Colli > (int)TicketStockLineViewModel.TicketStockLine.ColliAmount)
                                            {
                                                // E.g. ColliAmount 40, loaded 30 and a 15 colli
                                                // pallet gives 45 above 40, so only the missing 10
                                                // colli are repacked onto a new label.
                                                int missingColli = (int)TicketStockLineViewModel.TicketStockLine.ColliAmount - (TicketStockLineViewModel.TicketLineStatus?.LoadedColli ?? 0);
                                                // A line that already holds all its colli takes no more.
                                                if (missingColli <= 0)
                                                {
                                                    ((App)App.Current).Beep(1);
                                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Te veel colli", $"Pallet kan niet gescant worden, de {TicketStockLineViewModel.TicketStockLine.ColliAmount} colli van deze regel zijn al geladen", "Ok");
                                                    break;
                                                }
                                                // Same cached printer rule as the netto path: asked
                                                // once, and a cancelled prompt stops the scan.
                                                if (printer == null)
                                                    printer = await PrinterPage.Show();
                                                if (printer == null)
                                                    break;

                                                // Only the missing colli are sent, with zero bruto
                                                // and netto and repack type Colli.
                                                makeMovement(true, printer.Id, missingColli,
                                                                       0,
                                                                       0, ApiRepackType.Colli,
                                                                       (ApiUnitOutbound api) => Mobile.Services.UnitOutboundService.PostUnitOutbound(api));
                                                break;
                                            }

                                            // makes movement to ticket
                                            makeMovement(false, 0, (int)selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.Colli,
                                                       selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.Bruto,
                                                       selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.Netto, ApiRepackType.None,
                                                       (ApiUnitOutbound api) => Mobile.Services.UnitOutboundService.PostUnitOutbound(api));
                                            break;
                                        }

                                        var colli = selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.Colli;
                                        // This path asks for a printer on every scan and does not
                                        // store it in the printer field.
                                        var printerModel = await PrinterPage.Show();
                                        if (printerModel == null)
                                            break;

                                        // The unit's full colli are repacked onto a new label;
                                        // bruto and netto go as 0.
                                        makeMovement(true, printerModel.Id, (int)colli,
                                                               0,
                                                               0, ApiRepackType.Colli,
                                                               (ApiUnitOutbound api) => Mobile.Services.UnitOutboundService.PostUnitOutbound(api));

                                        break;
                                    }
                                // Whole pallet moves use the colli, bruto and netto of the
                                // location unit itself rather than the planned figures of the
                                // ticket unit.
                                case ApiRepackType.None:
                                    {
                                        // check if were exceeding amount of pallets in ticket.
                                        if (TicketStockLineViewModel.TicketStockLine.FreeChoice)
                                            if (TicketStockLineViewModel.TicketLineStatus?.LoadedUnits == TicketStockLineViewModel.TicketStockLine.Units)
                                            {
                                                ((App)App.Current).Beep(1);
                                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Te veel pallets", $"Pallet kan niet gescant worden, het aantal pallets komt boven de te laden pallets van {TicketStockLineViewModel.TicketStockLine.Units}", "Ok");
                                                break;
                                            }

                                        // makes movement to ticket
                                        makeMovement(false, 0, (int)selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.LocationUnit.ColliAmount,
                                                               selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.LocationUnit.Bruto,
                                                               selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.LocationUnit.Netto, ApiRepackType.None,
                                                               (ApiUnitOutbound api) => Mobile.Services.UnitOutboundService.PostUnitOutbound(api));
                                        // On a free-choice line the move is refused only when
                                        // loaded units already equal the planned units; with no
                                        // status yet the comparison is false and the move goes
                                        // ahead.
                                        break;
                                    }
                            }
                        } 
                        else
                        {
                            ((App)App.Current).DisplayAlertMessage("Verkeerde pallet", "Afstapelen");
                        }
                    }

                    // Raised after the movement has only been started, so the list reorders again
                    // once makeMovement and the status refresh complete.
                    OnPropertyChanged("ScannedUnits");
                }
                else
                {
                    ((App)App.Current).Beep(1);

                    // The red frame is restored as soon as DisplayAlertMessage returns.
                    var originalColor = ssccFrame.BackgroundColor;
                    ssccFrame.BackgroundColor = Color.Red;
					((App)App.Current).DisplayAlertMessage("Verkeerde pallet", "Deze pallet hoort NIET bij deze uitslag");
                    ssccFrame.BackgroundColor = originalColor;
                }

                // Clearing is queued on the main thread, after makeMovement has read the code;
                // makeMovement also clears it later if it still holds the same code.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ssccEntry.Text = "";
                    ssccEntry.Focus();
                });
            }
        }

        /// <summary>
        /// Builds an ApiUnitOutbound for the unit whose SSCC is in ssccEntry now, so it must be
        /// called before the entry is cleared, then sends it with the given action in the
        /// background and flashes the result.
        /// </summary>
        private void makeMovement(bool generateSSCC, int printerId, int colli, decimal bruto, decimal netto, ApiRepackType repackType, Func<ApiUnitOutbound, Task<string>> action)
        {
            // Get scanned pallet by its SSCC value.
            var selectedTicketStocklineLocationUnit = TicketStockLineViewModel.UnitOutboundViewModels.Find(x => x.ApiTicketLocationUnit.LocationUnit.SSCC.Equals(ssccEntry.Text));

            // Create new UnitOutbound object.
            ApiUnitOutbound apiUnitOutbound = new ApiUnitOutbound
            {
                GeneratorNewSSCLabel = false,
                Printer_Id = printerId,
                Barcode = ssccEntry.Text,
                MovedOnTime = DateTime.Now,
                LocationUnit_Id = selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.LocationUnit.Id,
                TicketStockLineLocationUnit_Id = selectedTicketStocklineLocationUnit.ApiTicketLocationUnit.Id,
                TicketStockLine_Id = TicketStockLineViewModel.TicketStockLine.Id,
                Colli = colli,
                Netto = netto,
                Bruto = bruto,
                RepackType = repackType,
                Temp = lastTemp
            };

            // Move To Ticket.
            Task.Run(async () =>
            {
                // action is either PostUnitOutbound or Prepare, as chosen by the caller.
                var result = await action(apiUnitOutbound); 

                // Only a result not listed below lets the unit be marked scanned; each listed code
                // beeps and shows its own alert.
                bool allowMove = false;
                // A null result also falls through to default, because a switch on a null string
                // matches no case label.
                switch (result)
                {
                    case "pallet-scanned": // handle scanned pallet
                        Device.BeginInvokeOnMainThread(async () => {
							((App)App.Current).Beep(2);
							await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Pallet al gescand", "Deze pallet is al gescand", "Ok");
						});
                        break;
                    case "error":
						Device.BeginInvokeOnMainThread(async () => {
							((App)App.Current).Beep(1);
							await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Fout", "Connectie problemen! Actie wordt voltooid als je weer verbinding hebt.", "Ok");
						});
						break;
                    case "error-server":
                        Device.BeginInvokeOnMainThread(async () => {
							((App)App.Current).Beep(1);
							await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Fout", "Server problemen!", "Ok");
						});
						break;
                    case "ticket-done": // handle ticket already gereed
						Device.BeginInvokeOnMainThread(async () => {
							((App)App.Current).Beep(2);
							await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Bon al afgerond", "Deze bon staat al op verwerkt!", "Ok");
						});
						break;
                    case "pallet-error":
						Device.BeginInvokeOnMainThread(async () => {
							((App)App.Current).Beep(1);
							await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Pallet fout", "Deze pallet is van een verkeerd artikelnummer!", "Ok");
						});
						break;
                    case "pallet-on-other":
						Device.BeginInvokeOnMainThread(async () => {
							((App)App.Current).Beep(1);
							await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Pallet fout", "Deze pallet is al gescand op een andere bon!", "Ok");
						});
						break;
                    case "repack-netto":
						Device.BeginInvokeOnMainThread(async () => {
							((App)App.Current).Beep(1);
							await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Pallet fout", "Deze pallet moet worden gerepackt op netto, dit kan alleen niet via de scan!", "Ok");
						});
						break;
                    case "repack-failed":
						Device.BeginInvokeOnMainThread(async () => {
							((App)App.Current).Beep(1);
							await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Pallet fout", "Het is niet mogelijk deze pallet correct te repacken!", "Ok");
						});
						break;
					case "transfer-stock-error":
						Device.BeginInvokeOnMainThread(async () => {
							((App)App.Current).Beep(1);
							await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Lagen fout", "Aantal lagen niet genoeg!, pak andere pallet", "Ok");
						});
						break;
                    // Any other string, such as an empty or unknown reply, is taken as success.
                    default: // all went well!
                        allowMove = true;
                        break;
                }

                // On success the unit's outbound is set from the worker task, then the status
                // reload and green flash run on the main thread.
                if (allowMove)
                {
                    // update viewmodel
                    selectedTicketStocklineLocationUnit.ApiUnitOutbound = apiUnitOutbound;

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // update status, since new unit is moved to ticket
                        updateTicketLineStatus();

                        // The saved frame color from construction is restored, not the color at
                        // the time of the scan.
                        var originalColor = ssccFrameColor;
                        // Green for 3 seconds means accepted; the entry is refocused afterwards.
                        ssccFrame.BackgroundColor = Color.DarkSeaGreen;

                        // The 3 second wait is awaited on the main thread without blocking it, so
                        // scanning can continue during the flash.
                        await Task.Delay(3000);

                        ssccFrame.BackgroundColor = originalColor;
                        // A pallet scanned during the flash stays in the entry.
                        if (ssccEntry.Text == apiUnitOutbound.Barcode)
                            ssccEntry.Text = "";
                        ssccEntry.Focus();
                    });
                }
                else
                {
                    // nothing went well, so the ssccFrame turns orange for a moment
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Failures flash orange for the same 3 seconds and leave the unit
                        // unscanned, so the same pallet can be scanned again.
                        var originalColor = ssccFrameColor;
                        ssccFrame.BackgroundColor = Color.Orange;

                        await Task.Delay(3000);

                        ssccFrame.BackgroundColor = originalColor;
                        // A pallet scanned during the flash stays in the entry.
                        if (ssccEntry.Text == apiUnitOutbound.Barcode)
                            ssccEntry.Text = "";
                        ssccEntry.Focus();
                    });
                }
            });
        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }
    }
}
