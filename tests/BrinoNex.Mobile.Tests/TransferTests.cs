/*
 * Covers the two transfer screens: Hevelen for single boxes and Lagen hevelen for whole layers.
 * Each test cancels first, scans a from-pallet and a to-pallet, and checks the screen counts along
 * with the boxes, colli and weights the store holds for both pallets. Boxes can also go to a new
 * pallet created through the printer dialog. Layer moves are refused for an empty pallet, for the
 * same pallet twice and for an unknown pallet.
 */
using Xunit;

namespace BrinoNex.Mobile.Tests
{
    public class TransferTests
    {
        const string From = "387123450000000001";
        const string To = "387123450000000002";
        /// <summary>
        /// The two box codes differ only in their (21) part.
        /// </summary>
        const string Box1 = "(01)08712340000001(21)01";
        const string Box2 = "(01)08712340000001(21)02";

        [Fact]
        public void ScannedBoxesMoveToTheOtherPallet()
        {
            using var run = AppRun.Start();
            run.Open("Hevelen", "Hevelen");
            // Annuleren first puts the screen back at the from-pallet step.
            run.Tap("Annuleren");
            run.Scan(From);
            run.Scan(To);
            run.Shows("Aantal: 2");
            // The to-pallet starts at 2 boxes and 60.00 netto; moving one box raises it to 3 and
            // 70.00, so the box adds 10 netto.
            run.Shows("Netto: 60.00");
            run.Scan(Box1);
            run.Shows("1. " + Box1);
            run.Shows("Aantal: 3");
            run.Shows("Netto: 70.00");
            Assert.Contains(Box1, run.Store.Pallet(To).Boxes);
            Assert.DoesNotContain(Box1, run.Store.Pallet(From).Boxes);
            // The from-pallet is left with 3 colli after the box has gone.
            Assert.Equal(3, run.Store.Pallet(From).Colli);

            // The same box again is no longer on the from-pallet.
            run.Scan(Box1);
            Assert.Contains("staat niet op pallet " + From, run.Alert("Colli mislukt").Message);
            // The refused box flashes red in the box entry, which is then cleared and focused.
            run.Shows("] [red]");
            run.Shows("[Scan de doos: ] <- focus");

            run.Tap("Annuleren");
            run.Shows("Scan de pallet (vanaf)" + System.Environment.NewLine + "[Scan de pallet: ] <- focus");
            // Cancelling also clears the list of moved boxes.
            Assert.DoesNotContain(Box1, run.Screen);

            // Boxes listed on one screen are gone from the next new one.
            run.Tap("SCHERM TERUG GAAN");
            run.Open("Hevelen", "Hevelen");
            run.Scan(From);
            run.Scan(To);
            run.Shows("[Scan de doos: ] <- focus");
            run.Scan(Box2);
            run.Shows("1. " + Box2);
            run.Tap("SCHERM TERUG GAAN");
            run.Open("Hevelen", "Hevelen");
            run.Shows("[Scan de pallet: ] <- focus");
            Assert.DoesNotContain(Box2, run.Screen);
        }

        [Fact]
        public void ABoxMovesToANewPalletWhichBecomesTheToPallet()
        {
            using var run = AppRun.Start();
            run.Open("Hevelen", "Hevelen");
            run.Tap("Annuleren");
            run.Scan(From);
            run.Focus("Scan de doos");
            // Box2 is typed rather than scanned, so nothing moves until a button is tapped.
            run.Phone.Type(Box2);

            // The printer dialog closed without a printer: nothing is sent.
            var pallets = run.Store.Pallets.Count;
            run.Tap("Hevel naar nieuwe pallet");
            run.Shows("== Selecteer een printer ==");
            run.Tap("SCHERM TERUG GAAN");
            run.Shows("== Hevelen ==");
            run.Phone.Settle();
            Assert.Empty(run.Phone.Errors);
            // Leaving the printer dialog without a choice sends nothing: no error shows and no
            // pallet is added.
            Assert.Equal(pallets, run.Store.Pallets.Count);

            run.Tap("Hevel naar nieuwe pallet");
            run.ChoosePrinter(1);
            run.Shows("Aantal: 1");
            // The new pallet is taken as the store's last entry. It holds only Box2, sits on the
            // from-pallet's location, becomes the to-pallet on screen and is the one label
            // printed.
            var created = run.Store.Pallets[^1];
            run.Shows($"[Scan de pallet: {created.SSCC}]");
            Assert.Equal(new[] { Box2 }, created.Boxes);
            Assert.Equal(run.Store.Pallet(From).Location_Id, created.Location_Id);
            Assert.Equal(created.SSCC, Assert.Single(run.Store.Prints).SSCC);
        }

        [Fact]
        public void LayersMoveEveryBoxAndAllColliAndWeights()
        {
            using var run = AppRun.Start();
            run.Open("Lagen hevelen", "Lagen hevelen");
            run.Tap("Annuleren");
            run.Scan(From);
            run.Scan(To);
            run.Tap("Hevelen");
            run.Shows("Aantal: 6");
            run.Shows("Netto: 100.00");
            var to = run.Store.Pallet(To);
            // After the layer move the to-pallet has 10 colli and 110 bruto, and the screen shows
            // 6 boxes and 100.00 netto; the from-pallet has no colli and no boxes left.
            Assert.Equal(10, to.Colli);
            Assert.Equal(110, to.Bruto);
            Assert.Equal(0, run.Store.Pallet(From).Colli);
            Assert.Empty(run.Store.Pallet(From).Boxes);
        }

        [Fact]
        public void LayersAreRefusedFromAnEmptyOrTheSamePalletAndBeep()
        {
            using var run = AppRun.Start();
            run.Open("Lagen hevelen", "Lagen hevelen");
            run.Tap("Annuleren");
            run.Scan("387123450000000005");
            run.Scan(To);
            var beeps = run.Phone.Beeps;
            run.Tap("Hevelen");
            // The empty pallet is named in the alert, and the refusal beeps once.
            Assert.Equal("Pallet 387123450000000005 is leeg.", run.Alert("Lagen mislukt").Message);
            Assert.Equal(beeps + 1, run.Phone.Beeps);

            run.Tap("Annuleren");
            run.Scan(To);
            run.Scan(To);
            run.Tap("Hevelen");
            Assert.Equal("Van- en naar-pallet zijn dezelfde pallet.", run.Alert("Lagen mislukt").Message);

            run.Tap("Annuleren");
            run.Scan("387123450000099999");
            run.Scan(To);
            run.Tap("Hevelen");
            Assert.Equal("Pallet 387123450000099999 niet gevonden.", run.Alert("Lagen mislukt").Message);
            // The to-pallet still has 6 colli, so none of the three refused moves changed it.
            Assert.Equal(6, run.Store.Pallet(To).Colli);
        }
    }
}
