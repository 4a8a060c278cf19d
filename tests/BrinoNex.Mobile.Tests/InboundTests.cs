/*
 * Drives the inbound ("Inslag") screens through AppRun against the server's Store. Each test opens
 * the ticket list, selects a ticket by row, opens it and scans codes into whichever entry has
 * focus, then checks the screen text and what the Store holds. Expected strings follow the
 * screen's text form: "== title ==" for headers, a 1-based row number with "> " on the selected
 * row, "[placeholder: text]" for entries with " <- focus", and colour tags such as "[green]" or
 * "[red]". Disposing each AppRun through using also asserts that the phone recorded no errors.
 */
using Xunit;

namespace BrinoNex.Mobile.Tests
{
    public class InboundTests
    {
        /// <summary>
        /// Waiting for "3. IN-1003" first makes sure at least three rows have loaded before Pick,
        /// which could otherwise find no such row; the last wait makes sure an empty entry has
        /// focus for the next scan.
        /// </summary>
        static void OpenTicket(AppRun run, int row, string firstLine)
        {
            run.Open("Inslag", "Inslag");
            run.Shows("3. IN-1003");
            run.Pick(row);
            run.Tap("Bon openen");
            run.Shows(firstLine);
            run.Shows(": ] <- focus");
        }

        [Fact]
        public void InboundTicketsAreListedWithTheDetailsOfTheSelectedOne()
        {
            using var run = AppRun.Start();
            run.Open("Inslag", "Inslag");
            // The column captions share one grid row, so they come out on one line separated by
            // two spaces, and the first ticket starts out selected.
            run.Shows("Bon nr.:  Dock:  Herkomst:  Vervoerder:  Trailer:");
            run.Shows("> 1. IN-1001  DOCK1  Boerderij Jansen  Transport Bakker  TR-12");
            run.Shows("Koel transport, max -18");
            // Three presses from row 1 still end on row 3, so the test expects the selection to
            // stop at the third ticket; one press up then gives row 2.
            run.Tap("Omlaag");
            run.Tap("Omlaag");
            run.Tap("Omlaag");
            run.Shows("> 3. IN-1003");
            run.Tap("Omhoog");
            run.Shows("> 2. IN-1002");
            run.Shows("Klant:" + System.Environment.NewLine + "Slagerij Oost");
            run.Tap("Bon openen");
            run.Shows("1. Worst  A300  0 / 3 x Europallet");
            // The first back goes from the ticket to the list and the second to the main menu,
            // which then names the last ticket opened.
            run.Tap("SCHERM TERUG GAAN");
            run.Tap("SCHERM TERUG GAAN");
            run.Shows("Laatste order:  IN-1002");
        }

        [Fact]
        public void PhoneListsThreeColumnsAndOpensTheTicketWithItsPicker()
        {
            using var run = AppRun.Start(phoneIdiom: true);
            run.Open("Inslag", "Inslag");
            run.Shows("> 1. IN-1001  DOCK1  Boerderij Jansen" + System.Environment.NewLine);
            // With the phone idiom each row ends after three columns, there are no Omlaag buttons,
            // and the ticket's lines come as a picker.
            Assert.DoesNotContain("Omlaag", run.Screen);
            run.Pick(3);
            run.Tap("Bon openen");
            run.Shows("> 1. A400 Kaas");
            run.Shows("0 / 2 x Europallet");
            run.Scan("387123450000000701");
            run.Scan("DOCK1");
            run.CloseTemperature();
            run.Shows("1 / 2 x Europallet");
            run.Shows("387123450000000701  DOCK1");
        }

        [Fact]
        public void PalletsOfAMoveTicketGoToTheirLineAtTheScannedLocation()
        {
            using var run = AppRun.Start();
            OpenTicket(run, 1, "> 1. Gehakt  A200  0 / 4 x Europallet");
            run.Tap("Omlaag");
            run.Shows("> 2. Kipfilet  A100  0 / 6 x Europallet");

            // Shorter than 18 after the input check: a beep, and the entry is cleared.
            var beeps = run.Phone.Beeps;
            run.Scan("12345");
            Assert.True(run.Phone.WaitUntil(() => run.Phone.Beeps == beeps + 1));
            run.Shows("[SSCC label (00): ] <- focus");

            // The "(00)" prefix is accepted: the Store then holds the pallet under the bare 18
            // digits.
            run.Scan("(00)387123450000000801");
            run.Scan("A03-1");
            // A rack location asks for a height; tapping 5 turns A03-1 into A03-5.
            run.Shows("Voer de hoogte in.");
            run.Tap("5");
            run.CloseTemperature();
            run.Shows("387123450000000801  A03-5");
            run.Shows("[green]");
            run.Shows("> 2. Kipfilet  A100  1 / 6 x Europallet");
            var unit = Assert.Single(run.Store.LineUnits, x => x.StockLine_Id == 11);
            // Closing the temperature dialog with its default stores -15 for the unit.
            Assert.Equal(-15.0m, unit.Temp);
            Assert.Equal(125, run.Store.Pallet("387123450000000801").Location_Id);

            // HOLD: the next pallet alone is moved to the same location, with no temperature asked.
            run.Tap("HOLD");
            run.Scan("387123450000000802");
            run.Scan("DOCK1");
            run.Shows("387123450000000802  DOCK1");
            // Only the pallet code is scanned: the held DOCK1 is used again, and with 801 and 802
            // the line reaches 3 of 6.
            run.Scan("387123450000000803");
            run.Shows("387123450000000803  DOCK1");
            run.Shows("3 / 6 x Europallet");

            // Each line keeps its own list.
            run.Tap("Omhoog");
            run.Shows("> 1. Gehakt");
            Assert.DoesNotContain("387123450000000802", run.Screen);
            run.Tap("Omlaag");
            run.Shows("387123450000000802  DOCK1");
        }

        [Fact]
        public void UnknownLocationsAlertAndRefusedMovesFlashRed()
        {
            using var run = AppRun.Start();
            OpenTicket(run, 3, "> 1. Kaas  A400  0 / 2 x Europallet");
            run.Scan("387123450000000901");
            run.Scan("X00-0");
            Assert.Contains("X00-0", run.Alert("Locatie niet gevonden").Message);

            // No pallet: the server answers "false".
            run.Focus("SSCC label (00)");
            // Type sets the text without Enter, so nothing moves until Verplaatsen is tapped.
            run.Phone.Type("");
            run.Focus("Locatie");
            run.Phone.Type("DOCK1");
            run.Tap("Verplaatsen");
            run.CloseTemperature();
            run.Shows("[red]");
            run.Shows("[Locatie: ]");
            Assert.Empty(run.Store.LineUnits.FindAll(x => x.StockLine_Id == 31));
        }

        [Fact]
        public void LabelScanFillsEachLabelThenMovesWithTheLabels()
        {
            using var run = AppRun.Start();
            OpenTicket(run, 2, "> 1. Worst  A300  0 / 3 x Europallet");
            // Labels are asked for in list order; each scan fills its row and moves focus to the
            // next label, then to the location.
            run.Shows("[Scan een label met 00: ] <- focus");
            run.Shows("1. 00" + System.Environment.NewLine + "  2. 2D");
            run.Scan("00387123450000000601");
            run.Shows("1. 00  00387123450000000601");
            run.Shows("[Scan een label met 2D: ] <- focus");
            run.Scan("9912345678901234");
            run.Shows("2. 2D  9912345678901234");
            run.Shows("[Locatie: ] <- focus");
            run.Scan("A02-1");
            run.Tap("1");
            run.CloseTemperature();
            run.Shows("00387123450000000601  A02-1");
            var unit = Assert.Single(run.Store.LineUnits, x => x.StockLine_Id == 21);
            Assert.Equal("387123450000000601", unit.SSCC);
            // The pallet code is the 00 label without its prefix, and all labels are kept joined
            // with "##" in scan order.
            Assert.Equal("00387123450000000601##9912345678901234", unit.Labels);
            Assert.Equal(111, run.Store.Pallet("387123450000000601").Location_Id);

            // Two labels with one start code, neither 00 nor 2D: each scan fills the next label,
            // and the move goes with the scanned code, which is no pallet code.
            run.Tap("Omlaag");
            run.Shows("> 2. Rollade");
            run.Shows("[Scan een label met 01: ] <- focus");
            run.Scan("01387123450000000611");
            run.Scan("01387123450000000612");
            run.Shows("1. 01  01387123450000000611" + System.Environment.NewLine + "  2. 01  01387123450000000612");
            run.Shows("[Locatie: ] <- focus");
            run.Scan("DOCK1");
            run.CloseTemperature();
            run.Shows("[red]");
            Assert.Empty(run.Store.LineUnits.FindAll(x => x.StockLine_Id == 22));
        }

        [Fact]
        public void ShowlabelOnAMoveTicketSendsTheLabelsOfThatMove()
        {
            using var run = AppRun.Start();
            OpenTicket(run, 1, "> 1. Gehakt  A200  0 / 4 x Europallet");
            run.Scan("387123450000000501");
            run.Scan("DOCK1");
            run.CloseTemperature();
            run.Shows("1. 00  00387123450000000501");
            run.Shows("[Scan een label met 2D: 387123450000000501] <- focus");
            Assert.Empty(run.Store.LineUnits.FindAll(x => x.StockLine_Id == 12));
            run.Scan("2D12345678901");
            run.Scan("A01-1");
            run.Tap("3");
            run.CloseTemperature();
            run.Shows("00387123450000000501  A01-3");
            var unit = Assert.Single(run.Store.LineUnits, x => x.StockLine_Id == 12);
            Assert.Equal("00387123450000000501##2D12345678901", unit.Labels);
            Assert.Equal(103, run.Store.Pallet("387123450000000501").Location_Id);
        }
    }
}
