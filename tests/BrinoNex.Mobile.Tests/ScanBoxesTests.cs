/*
 * Covers the box scanning screen. A pallet code opens the pallet with its article, batch, expected
 * colli and the count of boxes already on it. Each box scan after that is added to the pallet in
 * the store until the expected count is reached. The tests also check which scans are refused,
 * that a box scanned with no open pallet raises no alert, and what the "Nieuwe scan" button does.
 */
using Xunit;

namespace BrinoNex.Mobile.Tests
{
    public class ScanBoxesTests
    {
        const string Pallet = "387123450000000002";

        [Fact]
        public void BoxesAreRegisteredUntilTheExpectedColliAreReached()
        {
            using var run = AppRun.Start();
            run.Open("Dozen scannen", "Dozen scannen");
            run.Scan("(00)" + Pallet);
            run.Shows("Artikel:  Kipfilet");
            run.Shows("Batch:  B2041");
            run.Shows("Verwacht aantal colli:  6");
            // Two boxes were already on the pallet, so three more give 5, and BOX-D reaches the
            // expected 6; then "Klaar" shows and focus returns to the pallet entry.
            run.Shows("Aantal gescant:  2");
            foreach (var box in new[] { "BOX-A", "BOX-B", "BOX-C" })
            {
                run.Scan(box);
            }
            run.Shows("Aantal gescant:  5");
            // The latest box is listed first.
            run.Shows("1. BOX-C");
            run.Scan("BOX-D");
            run.Alert("Klaar");
            run.Shows("[Scan het SSCC label, code 00: ] <- focus");
            Assert.Equal(6, run.Store.Pallet(Pallet).Boxes.Count);
            Assert.Contains("BOX-D", run.Store.Pallet(Pallet).Boxes);

            // Starting over: boxes wait for the next pallet.
            run.Focus("Scan de doos label");
            run.Scan("BOX-E");
            run.Phone.Settle();
            // Once the pallet is done, a box scan raises no alert and is left for the next pallet.
            Assert.Empty(run.Phone.Alerts);
        }

        [Fact]
        public void RepeatedBoxesSsccLabelsAndBoxesOfOtherPalletsAreRefused()
        {
            using var run = AppRun.Start();
            run.Open("Dozen scannen", "Dozen scannen");

            // A box before any pallet is not sent; an unknown pallet is reported.
            run.Focus("Scan de doos label");
            run.Scan("BOX-A");
            run.Phone.Settle();
            Assert.Empty(run.Phone.Alerts);
            run.Focus("Scan het SSCC label, code 00");
            run.Scan("387123450000099999");
            run.Alert("Mislukt");

            run.Focus("Scan het SSCC label, code 00");
            run.Scan(Pallet);
            run.Shows("Aantal gescant:  2");
            run.Scan("BOX-A");
            run.Shows("1. BOX-A");
            run.Scan("BOX-A");
            run.Alert("Verkeerde doos");
            run.Scan("00387123450000000001");
            // A pallet code scanned into the box entry is refused as a wrong barcode and is not
            // added.
            run.Alert("Verkeerde barcode");
            run.Scan("(01)08712340000001(21)01");
            run.Alert("Mislukt");
            // The two earlier boxes plus BOX-A make 3; the repeated and refused scans added none.
            Assert.Equal(3, run.Store.Pallet(Pallet).Boxes.Count);

            // "Nieuwe scan" scans its own sample pallet and box.
            run.Focus("Scan het SSCC label, code 00");
            run.Scan("287136960607691430");
            run.Shows("Verwacht aantal colli:  2");
            // After this pallet is scanned, the button adds one box on its own, so the count goes
            // from 0 to 1.
            run.Tap("Nieuwe scan");
            run.Shows("Aantal gescant:  1");
            Assert.Single(run.Store.Pallet("287136960607691430").Boxes);
        }
    }
}
