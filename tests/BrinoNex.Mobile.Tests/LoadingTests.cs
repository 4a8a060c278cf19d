/*
 * Checks loading tickets: once a ticket is open, each pallet is confirmed by scanning its code and
 * then the dock. The "loaded/total" counter and the pallet list follow, and the Store's ticket
 * records each confirmation.
 */
using Xunit;

namespace BrinoNex.Mobile.Tests
{
    public class LoadingTests
    {
        const string Pallet1 = "387123450000000001";
        const string Pallet4 = "387123450000000004";

        /// <summary>
        /// Opens Laden and loads LAAD-3001, the first ticket.
        /// </summary>
        static void OpenFirstTicket(AppRun run)
        {
            run.Open("Laden", "Laden");
            run.Shows("1. LAAD-3001");
            run.Shows("2. LAAD-3002");
            run.Open("Laden", "Laden LAAD-3001");
        }

        [Fact]
        public void CheckedPalletsAreConfirmedAtTheTicketsDock()
        {
            using var run = AppRun.Start();
            OpenFirstTicket(run);
            run.Shows("1/3");
            run.Shows("1. 387123450000000002 met 6 Colli");
            run.Scan("00" + Pallet1);
            run.Shows("4 colli");
            // The dock scan confirms the pallet: the counter goes from 1/3 to 2/3 and the Store
            // marks the pallet scanned.
            run.Scan("LOCDOCK1");
            run.Shows("2/3");
            run.Shows($"1. {Pallet1} met 4 Colli");
            var ticket = run.Store.LoadTickets[0];
            Assert.True(ticket.Pallets.Find(x => x.SSCC == Pallet1).Scanned);
            Assert.Equal(2, ticket.Loaded);

            // Left and opened again: the server's state.
            run.Tap("SCHERM TERUG GAAN");
            OpenFirstTicket(run);
            run.Shows("2/3");
            run.Shows($"2. {Pallet1} met 4 Colli");
        }

        [Fact]
        public void WrongPalletsAndDocksAreRefused()
        {
            using var run = AppRun.Start();
            OpenFirstTicket(run);

            run.Scan("387123450000000022");
            Assert.Equal("Pallet 387123450000000022 hoort niet bij bon LAAD-3001.", run.Alert("Laden").Message);
            // A pallet of another ticket clears the code entry and marks it orange; a wrong dock
            // further on marks the dock entry red and leaves the pallet unconfirmed.
            run.Shows("[SSCC: ] [orange] <- focus");

            run.Scan(Pallet4);
            run.Shows("10 colli");
            run.Scan("DOCK2");
            Assert.Equal("Dock is not correct", run.Alert("Laden").Message);
            run.Shows("[Dock: ] [red] <- focus");
            Assert.False(run.Store.LoadTickets[0].Pallets.Find(x => x.SSCC == Pallet4).Scanned);
            run.Scan("DOCK1");
            run.Shows("2/3");
            // After a good dock both entries are empty and focus is back on the code entry.
            run.Shows("[SSCC: ] <- focus" + System.Environment.NewLine + "[Dock: ]" + System.Environment.NewLine);

            // Loaded once: a second scan is refused and the pallet stays listed once.
            run.Scan(Pallet4);
            Assert.Equal($"Pallet {Pallet4} is al geladen.", run.Alert("Laden").Message);
            run.Shows("2/3");
            // The screen is split on '\n' to count the lines that name the pallet.
            Assert.Single(run.Screen.Split('\n'), x => x.Contains(Pallet4));
        }
    }
}
