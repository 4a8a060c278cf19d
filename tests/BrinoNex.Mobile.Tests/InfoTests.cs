/*
 * Checks the Info screen: a scanned pallet's details show, with its code in red when blocked, and
 * Print sends a label to the printer chosen in the printer dialog, as the Store records.
 */
using Xunit;

namespace BrinoNex.Mobile.Tests
{
    public class InfoTests
    {
        const string Blocked = "387123450000000003";

        [Fact]
        public void InfoShowsThePalletAndPrintsItsLabelOnTheChosenPrinter()
        {
            using var run = AppRun.Start();
            run.Open("Info", "Info");
            run.Scan("00" + Blocked);
            run.Shows("SSCC:  " + Blocked + " (red)");
            run.Shows("Artikel:  Gehakt");
            run.Shows("Locatie:  A02-1");
            run.Shows("Geblokkeerd:  Ja");
            // Showing a pallet also puts its code on the Store's wait list.
            Assert.Contains(Blocked, run.Store.WaitList);

            run.Tap("Print");
            run.ChoosePrinter(2);
            run.Shows("== Info ==");
            // The print reaches the Store after the dialog closes, so the test waits for it.
            Assert.True(run.Phone.WaitUntil(() => run.Store.Prints.Count == 1));
            Assert.Equal(2, run.Store.Prints[0].Printer_Id);
            Assert.Equal(Blocked, run.Store.Prints[0].SSCC);

            run.Tap("SCHERM TERUG GAAN");
            run.Shows("Laatste printer:  Magazijn");
            run.Shows("Laatste SSCC:  " + Blocked);
        }

        [Fact]
        public void UnknownPalletBeepsAndANotBlockedPalletIsNotRed()
        {
            using var run = AppRun.Start();
            run.Open("Info", "Info");

            // No pallet shown yet: the server refuses the label.
            run.Tap("Print");
            run.ChoosePrinter(1);
            run.Shows("== Info ==");
            // Settle lets queued work finish, so the empty Prints list means the label was
            // refused, not that it is still on its way.
            run.Phone.Settle();
            Assert.Empty(run.Store.Prints);

            run.Scan("387123450000000004");
            run.Shows("Client:  Van Dam Vlees");
            run.Shows("Geblokkeerd:  Nee");
            Assert.DoesNotContain("(red)", run.Screen);

            var beeps = run.Phone.Beeps;
            run.Tap("Zoek");
            run.Alert("SSCC");
            Assert.Equal(beeps + 1, run.Phone.Beeps);
            Assert.Single(run.Store.WaitList);
        }
    }
}
