/*
 * Checks merging pallets: after a lead pallet, further pallet codes are listed newest first.
 * Samenvoegen with a chosen printer joins them into the lead on the server and prints the lead's
 * label. Blocked or unknown pallets, an empty list and a printer dialog closed without a choice
 * send nothing.
 */
using Xunit;

namespace BrinoNex.Mobile.Tests
{
    public class MergeTests
    {
        const string Lead = "387123450000000001";
        const string Second = "387123450000000002";
        const string Third = "387123450000000004";

        [Fact]
        public void StackedPalletsJoinTheLeadPalletWhichGetsANewLabel()
        {
            using var run = AppRun.Start();
            run.Open("Samenvoegen", "Samenvoegen");
            run.Tap("Annuleren");
            run.Scan(Lead);
            run.Shows($"[Eerste pallet SSCC: {Lead}] [green]");
            run.Scan("00" + Second);
            run.Scan(Third);
            // Each added pallet goes on top, so the one scanned last is row 1.
            run.Shows($"1. {Third}{System.Environment.NewLine}  2. {Second}");
            run.Tap("Samenvoegen");
            run.ChoosePrinter(2);
            run.Shows("[Eerste pallet SSCC: ] <- focus");
            Assert.DoesNotContain(Third, run.Screen);

            var lead = run.Store.Pallet(Lead);
            // The lead takes the sums of all three pallets' colli, netto and boxes, the other two
            // are gone from the Store, and the only print is the lead's label on printer 2.
            Assert.Equal(4 + 6 + 10, lead.Colli);
            Assert.Equal(40 + 60 + 100, lead.Netto);
            Assert.Equal(4 + 2 + 3, lead.Boxes.Count);
            Assert.Null(run.Store.Pallet(Second));
            Assert.Null(run.Store.Pallet(Third));
            Assert.Equal(Lead, Assert.Single(run.Store.Prints).SSCC);
            Assert.Equal(2, run.Store.Prints[0].Printer_Id);

            // Pallets listed on one screen are gone from the next new one.
            run.Tap("SCHERM TERUG GAAN");
            run.Open("Samenvoegen", "Samenvoegen");
            run.Scan(Lead);
            run.Scan(Third);
            run.Shows("1. " + Third);
            run.Tap("SCHERM TERUG GAAN");
            run.Open("Samenvoegen", "Samenvoegen");
            run.Shows("[Eerste pallet SSCC: ] <- focus");
            Assert.DoesNotContain(Third, run.Screen);
        }

        [Fact]
        public void BlockedOrUnknownPalletsAreRefusedAndNoPalletCodeTurnsRed()
        {
            using var run = AppRun.Start();
            run.Open("Samenvoegen", "Samenvoegen");
            var fresh = run.Screen;
            // Merging with nothing scanned leaves the screen as it was and logs no error.
            run.Tap("Samenvoegen");
            run.Phone.Settle();
            Assert.Equal(fresh, run.Screen);
            Assert.Empty(run.Phone.Errors);
            run.Tap("Annuleren");
            run.Scan("PAL-1");
            // A code that is no pallet code marks the lead entry red and clears it.
            run.Shows("[Eerste pallet SSCC: ] [red] <- focus");
            run.Scan(Lead);
            run.Scan("387123450000000003");

            // The printer dialog closed without a printer: nothing is sent.
            run.Tap("Samenvoegen");
            run.Shows("== Selecteer een printer ==");
            run.Tap("SCHERM TERUG GAAN");
            run.Shows("== Samenvoegen ==");
            run.Phone.Settle();
            Assert.Empty(run.Phone.Alerts);
            Assert.Empty(run.Phone.Errors);

            run.Tap("Samenvoegen");
            run.ChoosePrinter(1);
            Assert.Equal("Pallet 387123450000000003 is geblokkeerd.", run.Alert("Samenvoegen").Message);

            run.Scan("387123450000099999");
            run.Tap("Samenvoegen");
            Assert.Equal("Pallet 387123450000099999 is niet gevonden.", run.Alert("Samenvoegen").Message);
            // After both refusals the lead still has only its own 4 colli and nothing was printed.
            Assert.Equal(4, run.Store.Pallet(Lead).Colli);
            Assert.Empty(run.Store.Prints);

            run.Tap("Annuleren");
            // Annuleren empties the screen: the lead entry is clear and the blocked pallet is no
            // longer listed.
            run.Shows("[Eerste pallet SSCC: ] <- focus");
            Assert.DoesNotContain("387123450000000003", run.Screen);
        }
    }
}
