/*
 * Shows a modal page where the user sets a temperature in a text entry with step buttons of 5, 1
 * and 0.1, then confirms. Each step handler parses the entry, adds or subtracts its step, and
 * writes the result back. The close button passes the parsed value to the TempMeasured callback
 * and pops the page. Ask pushes the page and finishes only after the page's Disappearing event
 * sets a wait handle.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TemperaturePage : ContentPage
    {
        /// <summary>
        /// Receives the parsed temperature when the page is closed. If it is null, the value is not
        /// reported.
        /// </summary>
        public Action<decimal> TempMeasured;

        public TemperaturePage()
        {
            InitializeComponent();
        }

        private void minusFivePressed(object sender, EventArgs e)
        {
            decimal currentTemp;
            // Commas become points, so "36,5" parses as 36.5 under invariant culture. If parsing
            // fails, currentTemp is 0, so "abc" followed by +5 gives 5.
            decimal.TryParse(tempEntry.Text.Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out currentTemp);
            currentTemp -= 5;
            // The "0.00" format writes two decimals, so 36.5 - 5 becomes "31.50". The separator
            // follows the current culture, which is why a comma is accepted when the text is read
            // back.
            tempEntry.Text = currentTemp.ToString("0.00");
        }

        private void addFivePressed(object sender, EventArgs e)
        {
            decimal currentTemp;
            decimal.TryParse(tempEntry.Text.Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out currentTemp);
            currentTemp += 5;
            tempEntry.Text = currentTemp.ToString("0.00");
        }

        private void minusOnePressed(object sender, EventArgs e)
        {
            decimal currentTemp;
            decimal.TryParse(tempEntry.Text.Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out currentTemp);
            currentTemp -= 1;
            tempEntry.Text = currentTemp.ToString("0.00");
        }

        private void addOnePressed(object sender, EventArgs e)
        {
            decimal currentTemp;
            decimal.TryParse(tempEntry.Text.Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out currentTemp);
            currentTemp += 1;
            tempEntry.Text = currentTemp.ToString("0.00");
        }

        private void minusZeroOnePressed(object sender, EventArgs e)
        {
            decimal currentTemp;
            decimal.TryParse(tempEntry.Text.Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out currentTemp);
            // The M suffix keeps the step decimal, so repeated 0.1 steps stay exact.
            currentTemp -= 0.1M;
            tempEntry.Text = currentTemp.ToString("0.00");
        }

        private void addZeroOnePressed(object sender, EventArgs e)
        {
            decimal currentTemp;
            decimal.TryParse(tempEntry.Text.Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out currentTemp);
            currentTemp += 0.1M;
            tempEntry.Text = currentTemp.ToString("0.00");
        }

        private void closeButton_Pressed(object sender, EventArgs e)
        {
            if (TempMeasured != null) {
                decimal currentTemp;
				// This uses the same parsing as the step buttons, so unparseable text is reported
				// as 0.
				decimal.TryParse(tempEntry.Text.Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out currentTemp);
                TempMeasured(currentTemp);
            }

            // Popping the page raises Disappearing, which releases the wait in Ask.
            Navigation.PopModalAsync();
        }

        public static async Task Ask(Action<decimal> action)
        {
            ((App)Xamarin.Forms.Application.Current).Beep(2);

            // An AutoReset handle lets one waiter through and then resets itself.
            var waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);

            var page = new TemperaturePage();
            page.TempMeasured = action;

            EventHandler closed = (sender2, e2) =>
            {
                waitHandle.Set();
            };
            page.Disappearing += closed;

            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(page);

            // The blocking wait runs on a pool thread, so the UI thread stays free while the user
            // edits the value.
            await Task.Run(() => waitHandle.WaitOne());
            // The handler is detached before disposal, so a later Disappearing event cannot Set a
            // disposed handle.
            page.Disappearing -= closed;
            waitHandle.Dispose();
        }
    }
}
