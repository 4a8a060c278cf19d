/*
 * Drives a scanner screen that moves single boxes (colli) between pallets. The user scans a source
 * pallet, then a target pallet, then a box barcode; each pallet handler normalises its entry with
 * InputHelper.CheckPalletInput and moves focus forward, so the next scan lands in the next field.
 * A box scan or the merge button runs move, which sends all three codes to
 * UnitColliService.SingleTransfer; the new button instead sends the box to a new pallet labelled
 * on a chosen printer and puts the returned pallet code in the target field. Each successful
 * barcode is appended to ScannedLines, and the target pallet's count and net weight are then
 * fetched again into the status labels.
 */
using BrinoNex.Mobile.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferCollisPage : ContentPage
    {
        /// <summary>
        /// Each instance of this page starts with its own empty collection; Cancel replaces it
        /// with a fresh collection rather than clearing it.
        /// </summary>
        public static readonly BindableProperty ScannedLinesProperty =
                                BindableProperty.Create("ScannedLinesProperty",
                                typeof(ObservableCollection<string>),
                                typeof(TransferCollisPage),
                                null,
                                BindingMode.TwoWay,
                                defaultValueCreator: bindable => new ObservableCollection<string>());

        /// <summary>
        /// Read once at construction; every flash restores this value, not whatever colour the
        /// frame has at that moment.
        /// </summary>
        Color boxScanFrameColor;

        public TransferCollisPage()
        {
            // XAML bindings resolve against the page itself, so ScannedLines binds as a plain
            // path.
            BindingContext = this;
            InitializeComponent();
            // Must come after InitializeComponent, which is what creates boxScanFrame.
            boxScanFrameColor = boxScanFrame.BackgroundColor;
        }

        /// <summary>
        /// With a source pallet already filled in, focus goes straight to the box field whether or
        /// not the target field is filled.
        /// </summary>
        protected override void OnAppearing()
        {
            if (!string.IsNullOrWhiteSpace(boxesFromScanEntry.Text))
            {
                boxesScanEntry.Focus();
                return;
            }

            boxesFromScanEntry.Focus();
        }

        private void boxesFromScanEntry_Completed(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(boxesFromScanEntry.Text))
            {
                boxesFromScanEntry.Text = Helpers.InputHelper.CheckPalletInput(boxesFromScanEntry.Text);
                ((App)App.Current).History.LastSSCC = boxesFromScanEntry.Text;
                if (boxesFromScanEntry.Text.Length > 0)
                {
                    boxesToScanEntry.Focus();
                }
            }
        }

        private async void boxesToScanEntry_Completed(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(boxesToScanEntry.Text))
            {
                boxesToScanEntry.Text = Helpers.InputHelper.CheckPalletInput(boxesToScanEntry.Text);

                if (boxesToScanEntry.Text.Length > 0)
                {
                    // A null status leaves the labels as they were, yet focus still moves on to
                    // the box field.
                    var palletStatus = await UnitColliService.Get(boxesToScanEntry.Text);

                    if (palletStatus != null)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ((App)App.Current).History.LastSSCC = boxesToScanEntry.Text;
                            statusAmountLabel.Text = "Aantal: " + palletStatus.ColliScanned.ToString();
                            // "#0.00" gives at least one integer digit and two decimals, so 12.5
                            // shows as 12.50 and 0.3 as 0.30; the decimal separator follows the
                            // current culture.
                            statusNettoLabel.Text = "Netto: " + palletStatus.NettoWeight.ToString("#0.00");
                        });
                    }

                    boxesScanEntry.Focus();
                }
            }
        }

        /// <summary>
        /// The bindable property is registered under the name "ScannedLinesProperty", so the change
        /// SetValue raises carries that name; the explicit OnPropertyChanged is what reaches
        /// bindings on "ScannedLines".
        /// </summary>
        public ObservableCollection<string> ScannedLines
        {
            get
            {
                return (ObservableCollection<string>)GetValue(ScannedLinesProperty);
            }
            set
            {
                SetValue(ScannedLinesProperty, value);
                OnPropertyChanged("ScannedLines");
            }
        }

        private async void boxesScanEntry_Completed(object sender, EventArgs e)
        {
            // Same routine as the merge button, so a box scan transfers at once.
            move();
        }

        private async void move()
        {
            // All three fields must be non-blank; otherwise the call does nothing and shows no
            // message.
            if (!string.IsNullOrWhiteSpace(boxesFromScanEntry.Text) &&
                !string.IsNullOrWhiteSpace(boxesToScanEntry.Text) &&
                !string.IsNullOrWhiteSpace(boxesScanEntry.Text))
            {
                var transfer = new ApiModels.ApiTransferSingleColli();
                transfer.FromSSCC = boxesFromScanEntry.Text;
                transfer.ToSSCC = boxesToScanEntry.Text;
                transfer.Barcode = boxesScanEntry.Text;

                var result = await UnitColliService.SingleTransfer(transfer);

                // Only the exact string "true" counts as success; any other text is shown as the
                // alert message.
                if (result == "true")
                {
                    // The barcode is read from the request object, so clearing the entry
                    // afterwards does not change what is listed.
                    ScannedLines.Add(transfer.Barcode);
                    boxesScanEntry.Text = "";
                    OnPropertyChanged("ScannedLines");
                    // The frame's own colour, kept from the start, comes back after the flash, also
                    // when a second scan flashes during the delay.
                    var originalColor = boxScanFrameColor;
                    boxScanFrame.BackgroundColor = Color.DarkSeaGreen;
                    await Task.Delay(500);
                    boxScanFrame.BackgroundColor = originalColor;

                    // Runs after the 500 ms green flash and queries the target pallet from the
                    // field, which still holds its scanned code.
                    var palletStatus = await UnitColliService.Get(boxesToScanEntry.Text);

                    if (palletStatus != null)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            statusAmountLabel.Text = "Aantal: " + palletStatus.ColliScanned.ToString();
                            statusNettoLabel.Text = "Netto: " + palletStatus.NettoWeight.ToString("#0.00");
                        });
                    }

                    boxesScanEntry.Focus();
                }
                else
                {
                    ((App)App.Current).Beep(1);
                    // The alert is not awaited, so the red flash and the clearing of the box field
                    // go ahead while it is shown.
                    Application.Current.MainPage.DisplayAlert("Colli mislukt", result, "Oke");
                    var originalColor = boxScanFrameColor;
                    boxScanFrame.BackgroundColor = Color.Red;
                    // Red stays for 3000 ms, six times the success flash.
                    await Task.Delay(3000);
                    boxScanFrame.BackgroundColor = originalColor;
                    boxesScanEntry.Text = "";

                    boxesScanEntry.Focus();
                }
            }
        }

        private void cancelButton_Pressed(object sender, EventArgs e)
        {
            boxesFromScanEntry.Text = "";
            boxesToScanEntry.Text = "";
            boxesScanEntry.Text = "";
            statusAmountLabel.Text = "";
            statusNettoLabel.Text = "";
            // Assigning a new collection goes through the setter, so bindings pick up the empty
            // list; App history keeps its last SSCC.
            ScannedLines = new ObservableCollection<string>();
            boxesFromScanEntry.Focus();
        }

        private void mergeButton_Pressed(object sender, EventArgs e)
        {
            move();
        }

        private async void newButton_Pressed(object sender, EventArgs e)
        {
            // The target field is not needed here; on success it is overwritten with the pallet
            // code the service returns.
            if (!string.IsNullOrWhiteSpace(boxesFromScanEntry.Text) &&
                !string.IsNullOrWhiteSpace(boxesScanEntry.Text))
            {
                var transfer = new ApiModels.ApiTransferColliToNewPallet();
                transfer.FromSSCC = boxesFromScanEntry.Text;
                transfer.Barcode = boxesScanEntry.Text;

                var printer = await PrinterPage.Show();

                // A dialog closed without a printer sends nothing.
                if (printer == null)
                    return;
                transfer.Printer = printer.Id;

                var result = await UnitColliService.TransferColliNew(transfer);

                // A null result and a result with Valid false both fail; the alert falls back to
                // "error!" only when result is null.
                if (result != null && result.Valid)
                {
                    ScannedLines.Add(transfer.Barcode);
                    // From here on, box scans through move transfer to this new pallet, since it
                    // is now the target.
                    boxesToScanEntry.Text = result.Data.ToString();
                    boxesScanEntry.Text = "";
                    OnPropertyChanged("ScannedLines");
                    var originalColor = boxScanFrameColor;
                    boxScanFrame.BackgroundColor = Color.DarkSeaGreen;
                    await Task.Delay(500);
                    boxScanFrame.BackgroundColor = originalColor;

                    // Queries by result.Data directly rather than reading the target entry back.
                    var palletStatus = await UnitColliService.Get(result.Data.ToString());

                    if (palletStatus != null)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            statusAmountLabel.Text = "Aantal: " + palletStatus.ColliScanned.ToString();
                            statusNettoLabel.Text = "Netto: " + palletStatus.NettoWeight.ToString("#0.00");
                        });
                    }

                    boxesScanEntry.Focus();
                }
                else
                {
                    ((App)App.Current).Beep(1);
                    Application.Current.MainPage.DisplayAlert("Colli mislukt", result != null ? result.Message : "error!", "Oke");
                    var originalColor = boxScanFrameColor;
                    boxScanFrame.BackgroundColor = Color.Red;
                    await Task.Delay(3000);
                    boxScanFrame.BackgroundColor = originalColor;
                    boxesScanEntry.Text = "";

                    boxesScanEntry.Focus();
                }
            }
        }
    }
}
