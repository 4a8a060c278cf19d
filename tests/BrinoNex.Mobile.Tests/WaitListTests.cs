/*
 * Covers the wait list, which the Wachtlijst button opens on a page titled Samenvoegen. A scanned
 * pallet is added to the store's list and shown with its article, batch and figures. A repeat is
 * refused, and an unknown code that is typed and saved is reported. The selected row prints on the
 * chosen printer, and leaving and reopening the page starts with an empty list.
 */
using Xunit;

namespace BrinoNex.Mobile.Tests
{
    public class WaitListTests
    {
        [Fact]
        public void WaitListAddsPalletsRefusesRepeatsAndPrintsTheSelectedRow()
        {
            using var run = AppRun.Start();
            run.Open("Wachtlijst", "Samenvoegen");
            run.Tap("Annuleren");
            run.Scan("387123450000000004");
            run.Shows("1. 387123450000000004  Gehakt  B1977  100  10");
            Assert.Equal(new[] { "387123450000000004" }, run.Store.WaitList);

            run.Scan("387123450000000004");
            // The repeated pallet gives the "Bezet" alert and is not added again.
            run.Alert("Bezet");
            run.Focus("Scan een pallet (00)");
            run.Phone.Type("387123450000099999");
            run.Tap("Opslaan");
            Assert.Equal("Pallet niet gevonden", run.Alert("SSCC").Message);

            run.Scan("387123450000000002");
            run.Shows("2. 387123450000000002");
            // Pick(2) selects the second row, so Print sends that row's pallet to printer 1.
            run.Pick(2);
            run.Tap("Print");
            run.ChoosePrinter(1);
            // The print is stored only after the dialog closes, so WaitUntil polls until exactly
            // one print exists.
            Assert.True(run.Phone.WaitUntil(() => run.Store.Prints.Count == 1));
            Assert.Equal("387123450000000002", run.Store.Prints[0].SSCC);
            Assert.Equal(1, run.Store.Prints[0].Printer_Id);

            run.Tap("Annuleren");
            // Annuleren returns the page to its empty scan step.
            run.Shows("Wachtlijst" + System.Environment.NewLine + "(Annuleren)");
            run.Shows("[Scan een pallet (00): ] <- focus");

            // Pallets listed on one screen are gone from the next new one.
            run.Tap("SCHERM TERUG GAAN");
            run.Open("Wachtlijst", "Samenvoegen");
            run.Scan("387123450000000004");
            run.Shows("1. 387123450000000004");
            run.Tap("SCHERM TERUG GAAN");
            run.Open("Wachtlijst", "Samenvoegen");
            run.Shows("[Scan een pallet (00): ] <- focus");
            Assert.DoesNotContain("387123450000000004", run.Screen);
        }
    }
}
