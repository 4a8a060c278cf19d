/*
 * Checks the start of the app. The main menu opens each screen under its title and TERUG returns
 * to the menu. A start with the server down raises an alert, and the settings page stores a branch
 * and reloads that branch's locations. The location checks read LocationRepository directly, and
 * the branch checks read Xamarin.Essentials Preferences.
 */
using BrinoNex.Mobile.Caches;
using BrinoNex.Mobile.Repositories;
using Xunit;

namespace BrinoNex.Mobile.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainMenuOpensEveryScreenAndTerugGoesBack()
        {
            using var run = AppRun.Start();
            run.Shows("Laatste locatie:");
            // Pairs of button text and expected page title; the Wachtlijst button opens a page
            // titled Samenvoegen.
            var screens = new[]
            {
                ("Inslag", "Inslag"), ("Uitslag", "Uitslag"), ("Laden", "Laden"), ("Verplaatsen", "Verplaatsen"),
                ("Samenvoegen", "Samenvoegen"), ("Hevelen", "Hevelen"), ("Lagen hevelen", "Lagen hevelen"),
                ("Dozen scannen", "Dozen scannen"), ("Info", "Info"), ("Wachtlijst", "Samenvoegen"), ("Instellingen", "Instellingen")
            };
            foreach (var (button, title) in screens)
            {
                run.Open(button, title);
                run.Tap("SCHERM TERUG GAAN");
                run.Shows("== Hoofdmenu ==");
            }

            // TERUG on a modal page closes only that page.
            run.Open("Info", "Info");
            // Print on the Info page opens the printer dialog as a modal page on top of Info.
            run.Open("Print", "Selecteer een printer");
            run.Tap("SCHERM TERUG GAAN");
            run.Shows("== Info ==");
        }

        [Fact]
        public void StartWithTheServerDownSaysSo()
        {
            using var run = AppRun.Start(serverUp: false);
            Assert.Contains("niet bereikbaar", run.Alert("Geen verbinding").Message);
        }

        [Fact]
        public void SettingsStoreTheBranchAndReloadItsLocations()
        {
            using var run = AppRun.Start();
            run.Open("Instellingen", "Instellingen");
            run.Shows("[0: 1]");
            run.Focus("0");
            run.Scan("2");
            run.Tap("Opslaan en sluiten");
            run.Shows("== Hoofdmenu ==");
            // The locations reload after the save rather than at once, so WaitUntil polls until
            // branch 2's B01-3 is found.
            Assert.True(run.Phone.WaitUntil(() => LocationRepository.Find("B01-3") != null));
            // The prefixed code LOCB013 is found too, with id 203, and branch 1's A01-1 is no
            // longer found.
            Assert.Equal(203, LocationRepository.Find("LOCB013").Id);
            Assert.Null(LocationRepository.Find("A01-1"));
            Assert.Equal(2, Xamarin.Essentials.Preferences.Get("BranchId", 1));

            // A branch that is no number falls back to 1.
            run.Open("Instellingen", "Instellingen");
            run.Focus("0");
            // "twee" is not a number, so the stored branch becomes 1 and branch 1's locations come
            // back.
            run.Scan("twee");
            run.Tap("Opslaan en sluiten");
            run.Shows("== Hoofdmenu ==");
            Assert.True(run.Phone.WaitUntil(() => LocationRepository.Find("A01-1") != null));
            Assert.Equal(1, Xamarin.Essentials.Preferences.Get("BranchId", 1));
        }
    }
}
