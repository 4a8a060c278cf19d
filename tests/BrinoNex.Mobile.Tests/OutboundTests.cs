/*
 * Covers the outbound screen: listing the tickets, opening UIT-2001 or UIT-2002, and scanning
 * pallets onto the lines of the open ticket. The helpers build pallet codes from a number, open
 * the first ticket and wait for its first line, step down to a line, and scan a pallet while
 * waiting for the screen to be ready again. Tests check the screen text, the alerts and their
 * beeps, the printer and temperature dialogs, and what the store holds afterward. That includes
 * line units, prints, the netto and colli of pallets, and prepared transfers, through server
 * refusals and a stopped server.
 */
using Xunit;

namespace BrinoNex.Mobile.Tests
{
    public class OutboundTests
    {
        /// <summary>
        /// The screen text of an empty, focused pallet entry; waiting for it between scans keeps a
        /// scan from being sent while the previous one is still handled.
        /// </summary>
        const string Ready = "[Scan een SSCC label 00: ] <- focus";

        /// <summary>
        /// Pads the number to five digits after the prefix, so 6 gives a code ending in "00006"; a
        /// number above 99999 would give a longer code.
        /// </summary>
        static string Pallet(int number) => "3871234500000" + number.ToString("00000");

        /// <summary>
        /// Opens UIT-2001 and waits for its first line with its status.
        /// </summary>
        static void OpenTicket(AppRun run)
        {
            run.Open("Uitslag", "Uitslag");
            run.Shows("> 1. UIT-2001");
            run.Tap("Bon openen");
            run.Shows("== Uitslag UIT-2001 ==");
            run.Shows("> 1. Kipfilet  A100  0 / 2 x Europallet  0 / 2 x Europallet");
            run.Shows(Ready);
        }

        /// <summary>
        /// Goes down to the line-th line (from 1).
        /// </summary>
        static void Line(AppRun run, int line, string text)
        {
            for (int i = 1; i < line; i++)
            {
                run.Tap("Omlaag");
            }
            // The "> " marker confirms the selection reached the wanted line.
            run.Shows($"> {line}. {text}");
        }

        /// <summary>
        /// Scans a pallet and waits for the screen to be ready for the next one.
        /// </summary>
        static void Load(AppRun run, int pallet, string shows)
        {
            // shows is the text this scan must produce, checked before the wait for Ready.
            run.Scan(Pallet(pallet));
            run.Shows(shows);
            run.Shows(Ready);
        }

        [Fact]
        public void OutboundTicketsAreListedAndOpenUnderTheirNumber()
        {
            using var run = AppRun.Start();
            run.Open("Uitslag", "Uitslag");
            run.Shows("Bon nr.:  Dock:  Bestemming:  Vervoerder:  Trailer:");
            run.Shows("> 1. UIT-2001  DOCK2  DC Noord  Transport Bakker  TR-88");
            Assert.DoesNotContain("IN-1001", run.Screen);
            run.Tap("Bon openen");
            run.Shows("== Uitslag UIT-2001 ==");
        }

        [Fact]
        public void PlannedPalletsAreLoadedAndShowAsLoadedWhenTheLineIsOpenedAgain()
        {
            using var run = AppRun.Start();
            OpenTicket(run);
            run.Shows("1. Kipfilet  A100  0 / 2 x Europallet  0 / 2 x Europallet");
            run.Shows("2. Worst  A300  Gescant: 0 Europallet  0kg / 150kg Netto");
            run.Shows($"A03-2  {Pallet(6)}  200  20  20 colli");
            run.Scan(Pallet(6));
            // The scan opens a temperature dialog before the load is stored; after it is closed
            // the store holds -15.0 as the load's temperature.
            run.CloseTemperature();
            run.Shows($"{Pallet(6)}  200  20  20 colli [green]");
            run.Shows("1. Kipfilet  A100  1 / 2 x Europallet");
            var load = Assert.Single(run.Store.LineUnits, x => x.StockLine_Id == 101);
            Assert.Equal(Pallet(6), load.SSCC);
            Assert.Equal(-15.0m, load.Temp);

            // A pallet that is not planned on the line.
            run.Shows(Ready);
            var beeps = run.Phone.Beeps;
            run.Scan(Pallet(9));
            Assert.Equal("Deze pallet hoort NIET bij deze uitslag", run.Alert("Verkeerde pallet").Message);
            Assert.Equal(beeps + 1, run.Phone.Beeps);

            // Another line has its own pallets; the first line, opened again, shows the load.
            Line(run, 2, "Worst");
            run.Shows($"A03-5  {Pallet(9)}  200  20  150kg");
            run.Tap("Omhoog");
            run.Shows($"{Pallet(6)}  200  20  20 colli [green]");

            run.Tap("SCHERM TERUG GAAN");
            // The ticket is opened anew, yet the green row and the 1 / 2 count come back, so the
            // load outlives leaving the ticket.
            run.Tap("Bon openen");
            run.Shows("== Uitslag UIT-2001 ==");
            run.Shows($"{Pallet(6)}  200  20  20 colli [green]");
            run.Shows("1. Kipfilet  A100  1 / 2 x Europallet");
        }

        [Fact]
        public void RepackLinesSendTheirNettoOrColliOnANewLabel()
        {
            using var run = AppRun.Start();
            OpenTicket(run);

            // Netto without free choice: a printer once, and the netto as a repack.
            Line(run, 2, "Worst");
            run.Scan(Pallet(9));
            run.CloseTemperature();
            run.ChoosePrinter(1);
            run.Shows("Gescant: 1 Europallet");
            // The line gets 150 netto and the scanned pallet is left with 50. The single print is
            // a new label whose pallet holds the 150.
            Assert.Equal(150, Assert.Single(run.Store.LineUnits, x => x.StockLine_Id == 102).Netto);
            Assert.Equal(50, run.Store.Pallet(Pallet(9)).Netto);
            var label = Assert.Single(run.Store.Prints);
            Assert.Equal(150, run.Store.Pallet(label.SSCC).Netto);
            run.Shows(Ready);
            // Pallet 19 cannot be repacked: the alert shows, the flash is orange and no second
            // label is printed.
            run.Scan(Pallet(19));
            Assert.Equal("Het is niet mogelijk deze pallet correct te repacken!", run.Alert("Pallet fout").Message);
            run.Shows("[orange]");
            Assert.Single(run.Store.Prints);

            // Colli: a printer each time, and the colli.
            run.Shows(Ready);
            run.Tap("Omlaag");
            run.Tap("Omlaag");
            run.Shows("> 4. Kaas");
            run.Scan(Pallet(12));
            run.ChoosePrinter(2);
            run.Shows("10 / 10 Colli");
            Assert.Equal(20, run.Store.Pallet(Pallet(12)).Colli);
            run.Shows(Ready);
            run.Scan(Pallet(20));
            run.ChoosePrinter(2);
            Assert.Equal("Aantal lagen niet genoeg!, pak andere pallet", run.Alert("Lagen fout").Message);
            // The printer was chosen before the layer check refused pallet 20. The count stays at
            // 2, the netto label and pallet 12's label, so the refused pallet printed nothing.
            Assert.Equal(2, run.Store.Prints.Count);
        }

        [Fact]
        public void FreeChoiceLinesStopAtTheirUnitsWeightOrColli()
        {
            using var run = AppRun.Start();
            OpenTicket(run);
            run.Scan(Pallet(6));
            run.CloseTemperature();
            run.Shows("1 / 2 x Europallet");
            run.Shows(Ready);
            Load(run, 7, "2 / 2 x Europallet");
            run.Scan(Pallet(8));
            Assert.Contains("2", run.Alert("Te veel pallets").Message);

            Line(run, 3, "Worst");
            Load(run, 10, "200kg / 250kg Netto");
            run.Scan(Pallet(11));
            Assert.Contains("250", run.Alert("Te veel gewicht").Message);
            Assert.DoesNotContain(run.Store.LineUnits, x => x.SSCC == Pallet(11));

            // Free choice colli: a whole pallet, then only what is missing.
            run.Tap("Omlaag");
            run.Tap("Omlaag");
            run.Shows("> 5. Kaas");
            run.Scan(Pallet(13));
            // Pallet 13 goes on whole, giving 20 of 30 colli.
            run.Shows("20 / 30 Colli");
            // The next pallet during the green flash, and a while in the printer dialog.
            run.Scan(Pallet(14));
            run.Shows("== Selecteer een printer ==");
            // The three-second pause keeps the printer dialog open for a while before the choice,
            // and the result must still come out right.
            System.Threading.Thread.Sleep(3000);
            run.ChoosePrinter(1);
            run.Shows("30 / 30 Colli");
            // Pallet 14 supplies only the missing colli: 30 − 20 = 10.
            Assert.Equal(10, run.Store.LineUnits.Find(x => x.SSCC == Pallet(14)).Colli);
        }

        [Fact]
        public void TheNextActionPreparesTheTransferPallet()
        {
            using var run = AppRun.Start();
            OpenTicket(run);
            var beeps = run.Phone.Beeps;
            Line(run, 6, "Kipfilet");
            run.Shows($"!! Zet transferpallet {Pallet(15)} klaar !!");
            Assert.True(run.Phone.Beeps > beeps);
            run.Shows($"1. A03-1  {Pallet(15)}  200  20  20 colli [orange]");

            run.Scan(Pallet(16));
            run.CloseTemperature();
            // Pallet 16 is refused as the wrong article even after its temperature dialog.
            Assert.Equal("Deze pallet is van een verkeerd artikelnummer!", run.Alert("Pallet fout").Message);
            run.Shows(Ready);
            run.Scan(Pallet(15));
            run.CloseTemperature();
            run.Shows(Ready);
            // The warning clears only after the screen handles the scan of pallet 15, so WaitUntil
            // polls for it; the store then lists the pallet as prepared.
            Assert.True(run.Phone.WaitUntil(() => !run.Screen.Contains("!! Zet transferpallet")));
            Assert.Contains(Pallet(15), run.Store.PreparedTransfers);
            run.Scan(Pallet(15));
            run.CloseTemperature();
            // A second scan of the prepared pallet is refused with "Afstapelen".
            Assert.Equal("Afstapelen", run.Alert("Verkeerde pallet").Message);
        }

        [Fact]
        public void ServerRefusalsShowTheirAlertAndFlashOrange()
        {
            using var run = AppRun.Start();
            OpenTicket(run);
            run.Scan(Pallet(6));
            run.CloseTemperature();
            run.Shows("1 / 2 x Europallet");
            run.Shows(Ready);
            run.Scan(Pallet(6));
            // Scanning pallet 6 again gives the already-scanned alert and an orange flash.
            run.Alert("Pallet al gescand");
            run.Shows("[orange]");
            run.Shows(Ready);
            run.Scan(Pallet(17));
            Assert.Equal("Deze pallet is al gescand op een andere bon!", run.Alert("Pallet fout").Message);
            run.Shows(Ready);
            run.Scan(Pallet(18));
            Assert.Equal("Deze pallet is van een verkeerd artikelnummer!", run.Alert("Pallet fout").Message);
            run.Shows(Ready);
            Assert.Single(run.Store.LineUnits, x => x.StockLine_Id == 101);

            run.Tap("SCHERM TERUG GAAN");
            run.Shows("> 1. UIT-2001");
            // Pick(2) selects the second ticket, UIT-2002.
            run.Pick(2);
            run.Tap("Bon openen");
            run.Shows("== Uitslag UIT-2002 ==");
            run.Shows("> 1. Kipfilet  A100  0 / 1 x Europallet  0 / 1 x Europallet");
            run.Shows(Ready);
            run.Scan(Pallet(21));
            run.CloseTemperature();
            // UIT-2002 is already finished, so the scan stores no unit for pallet 21.
            run.Alert("Bon al afgerond");
            Assert.DoesNotContain(run.Store.LineUnits, x => x.SSCC == Pallet(21));

            // The server stopped.
            run.Shows(Ready);
            // Once the server is stopped, the next scan ends in the connection alert.
            run.StopServer();
            run.Scan(Pallet(21));
            run.CloseTemperature();
            Assert.StartsWith("Connectie problemen!", run.Alert("Fout").Message);

            // Opened with the server stopped: the line has no status, and the same alert shows.
            run.Tap("SCHERM TERUG GAAN");
            run.Tap("Bon openen");
            run.Shows("== Uitslag UIT-2002 ==");
            // Opened with the server stopped, the line shows only its article and none of its
            // counts.
            run.Shows("> 1. Kipfilet");
            run.Scan(Pallet(21));
            run.CloseTemperature();
            Assert.StartsWith("Connectie problemen!", run.Alert("Fout").Message);
        }

        [Fact]
        public void TempOpensThePrinterThenTheTemperatureDialog()
        {
            using var run = AppRun.Start();
            OpenTicket(run);
            // Scanning "temp" instead of a pallet opens the printer dialog first and then the
            // minimum temperature dialog.
            run.Scan("temp");
            run.ChoosePrinter(1);
            run.Shows("Minimale temperatuur?");
            run.Tap("+ 5");
            // Tapping "+ 5" shows -10, so the value started at -15: -15 + 5 = -10.
            run.Shows("[: -10");
            run.Tap("Sluiten");
            run.Shows("== Uitslag UIT-2001 ==");
        }

        [Fact]
        public void PhoneShowsTheLinePickerAndLoads()
        {
            // With phoneIdiom the ticket row ends after the destination. Lines show the article
            // number first, and planned pallets show only colli or kg.
            using var run = AppRun.Start(phoneIdiom: true);
            run.Open("Uitslag", "Uitslag");
            run.Shows("> 1. UIT-2001  DOCK2  DC Noord" + System.Environment.NewLine);
            run.Tap("Bon openen");
            run.Shows("> 1. A100 Kipfilet");
            run.Shows("0 / 2 x Europallet");
            run.Shows($"A03-2  {Pallet(6)}  20 colli");
            run.Pick(2);
            run.Shows($"A03-5  {Pallet(9)}  150kg");
            run.Pick(1);
            run.Shows(Ready);
            run.Scan(Pallet(7));
            run.CloseTemperature();
            run.Shows($"{Pallet(7)}  20 colli [green]");
            run.Shows("1 / 2 x Europallet");
        }
    }
}
