/*
 * Moves every box from one scanned pallet onto another. The user scans the source pallet, then the
 * target pallet, then presses merge. Both scans pass through InputHelper.CheckPalletInput before
 * use. A successful transfer shows the target pallet's box count and net weight. A failed one
 * beeps and shows the service's reply in an alert.
 */
using System;
using System.Collections.Generic;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BrinoNex.ApiModels;
using BrinoNex.Mobile.Helpers;
using BrinoNex.Mobile.Services;

namespace BrinoNex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoveLayersPage : ContentPage
    {
        public MoveLayersPage()
        {
            // The page is set as its own binding context before the XAML loads, so bindings
            // resolve against page members.
            BindingContext = this;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // The from-entry is focused only while it is blank, so a scan already entered is left
            // alone when the page reappears.
            if (string.IsNullOrWhiteSpace(boxesFromScanEntry.Text))
            {
                boxesFromScanEntry.Focus();
            }
        }

        private void boxesFromScanEntry_Completed(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(boxesFromScanEntry.Text))
            {
                boxesFromScanEntry.Text = InputHelper.CheckPalletInput(boxesFromScanEntry.Text);
                // If the checked value comes back empty, focus stays on the from-entry for a
                // rescan.
                if (boxesFromScanEntry.Text.Length > 0)
                {
                    boxesToScanEntry.Focus();
                }
            }
        }

        private void boxesToScanEntry_Completed(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(boxesToScanEntry.Text))
            {
                // Checking the to-scan does not start the transfer; only the merge button does.
                boxesToScanEntry.Text = InputHelper.CheckPalletInput(boxesToScanEntry.Text);
            }
        }

        private void cancelButton_Pressed(object sender, EventArgs e)
        {
            boxesFromScanEntry.Text = "";
            boxesToScanEntry.Text = "";
            statusAmountLabel.Text = "";
            statusNettoLabel.Text = "";

            // Focus returns to the from-entry so the next pair can be scanned.
            boxesFromScanEntry.Focus();
        }

        private void mergeButton_Pressed(object sender, EventArgs e)
        {
            move();
        }

        private async void move()
        {
            if (!string.IsNullOrWhiteSpace(boxesFromScanEntry.Text) &&
                !string.IsNullOrWhiteSpace(boxesToScanEntry.Text))
            {
                // No barcodes listed: every box of the from-pallet goes to the other pallet.
                var result = await UnitColliService.TransferCollis(new ApiTransferCollis
                {
                    FromSSCC = boxesFromScanEntry.Text,
                    ToSSCC = boxesToScanEntry.Text,
                    Barcodes = new List<string>()
                });

                // Only the exact reply "true" counts as success; any other text becomes the alert
                // message.
                if (result == "true")
                {
                    var palletStatus = await UnitColliService.Get(boxesToScanEntry.Text);

                    // If no status comes back, the labels keep their previous values.
                    if (palletStatus != null)
                    {
                        statusAmountLabel.Text = "Aantal: " + palletStatus.ColliScanned.ToString();
                        // The "#0.00" format gives two decimals, for example 12.5 becomes "12.50"
                        // and 0.456 becomes "0.46".
                        statusNettoLabel.Text = "Netto: " + palletStatus.NettoWeight.ToString("#0.00");
                    }
                }
                else
                {
                    ((App)App.Current).Beep(1);
                    await Application.Current.MainPage.DisplayAlert("Lagen mislukt", result, "Oke");
                }
            }
        }
    }
}
