/*
 * Drives the move screen through AppRun, which the tests use to start the app, scan, tap and read
 * the screen text, and then checks both the screen and the store. Each test starts its own run and
 * disposes it with using. One test completes a move through the height dialog. Another covers the
 * refusals for a code that is not a pallet, an unknown location and an unknown pallet. The third
 * covers HOLD, which keeps one location for several pallets, and a move by button.
 */
using Xunit;

namespace BrinoNex.Mobile.Tests
{
    public class MoveTests
    {
        const string Pallet1 = "387123450000000001";
        const string Pallet2 = "387123450000000002";

        [Fact]
        public void PalletMovesToTheLevelPickedInTheHeightDialog()
        {
            using var run = AppRun.Start();
            run.Open("Verplaatsen", "Verplaatsen");
            // The pallet is sent with the "(00) " prefix and the screen still moves on to the
            // location step, so the pallet entry accepts the prefixed form.
            run.Scan("(00) " + Pallet1);
            run.Shows("Laatste locatie: A01-1");
            run.Scan("A02-1");
            run.Shows("Voer de hoogte in.");
            // Picking 2 in the height dialog turns the scanned A02-1 into A02-2, which the result
            // line then shows.
            run.Tap("2");
            run.Shows(Pallet1 + "  A02-2");
            // After a completed move the pallet entry flashes green and takes focus again, ready
            // for the next pallet.
            run.Shows("[Scan SSCC (00): ] [green] <- focus");
            Assert.Equal(112, run.Store.Pallet(Pallet1).Location_Id);
            run.Tap("SCHERM TERUG GAAN");
            run.Shows("Laatste locatie:  A02-2");
            run.Shows("Laatste SSCC:  " + Pallet1);
        }

        [Fact]
        public void RefusedCodesBeepOrAlertAndRefusedMovesFlashRed()
        {
            using var run = AppRun.Start();
            run.Open("Verplaatsen", "Verplaatsen");

            // No pallet code: a beep, and the pallet entry keeps focus.
            var beeps = run.Phone.Beeps;
            run.Scan("PAL123");
            // The count is compared with the value read before the scan, so only the beep for this
            // scan counts, and WaitUntil polls until it arrives.
            Assert.True(run.Phone.WaitUntil(() => run.Phone.Beeps == beeps + 1));
            run.Shows("[Scan SSCC (00): ] <- focus");

            // An unknown location.
            run.Scan(Pallet1);
            run.Scan("Z99-9");
            Assert.Contains("Z99-9", run.Alert("Locatie niet gevonden").Message);

            // A pallet the server does not know: "false", red, then cleared.
            run.Focus("Scan SSCC (00)");
            run.Scan("387123450000099999");
            run.Scan("DOCK1");
            run.Shows("[Scan SSCC (00): 387123450000099999] [red]");
            run.Shows("[Scan SSCC (00): ] <- focus");
            // The red flash and the cleared entry are not enough on their own: the screen must
            // also lack a result line for the refused move.
            Assert.DoesNotContain("99999  DOCK1", run.Screen);
        }

        [Fact]
        public void HoldKeepsTheLocationAndTheButtonMovesToTheTypedLocation()
        {
            using var run = AppRun.Start();
            run.Open("Verplaatsen", "Verplaatsen");
            run.Tap("HOLD");
            run.Scan(Pallet1);
            // The location is scanned with its LOC prefix while the result line shows DOCK1, so
            // the location entry takes the prefixed form.
            run.Scan("LOCDOCK1");
            run.Shows(Pallet1 + "  DOCK1");
            run.Scan(Pallet2);
            run.Shows(Pallet2 + "  DOCK1");
            // Pallet2 got DOCK1 without a second location scan, because HOLD kept it, and the
            // store records location 1.
            Assert.Equal(1, run.Store.Pallet(Pallet2).Location_Id);

            // Hold off: the location is typed and the Verplaatsen button moves.
            run.Tap("HOLD");
            run.Focus("Scan SSCC (00)");
            // The codes are typed rather than scanned, so the move here comes from tapping the
            // button.
            run.Phone.Type(Pallet1);
            run.Focus("Locatie");
            run.Phone.Type("DOCK2");
            run.Tap("Verplaatsen");
            run.Shows(Pallet1 + "  DOCK2");
            Assert.Equal(2, run.Store.Pallet(Pallet1).Location_Id);
        }
    }
}
