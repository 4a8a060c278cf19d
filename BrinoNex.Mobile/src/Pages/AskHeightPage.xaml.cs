/*
 * Lets the user pick a new height for a location in a modal page, either by pressing a numbered
 * button or by entering a number in the scanner field. The chosen height replaces the last
 * character of the location number, and the result is looked up in LocationCache. Show pushes the
 * page, waits until it disappears, then returns Location. That is the matching cached location if
 * one was found, otherwise the location passed in.
 */
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Caches;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
    public partial class AskHeightPage : ContentPage
    {
        /// <summary>
        /// Set before the page appears. It is replaced only when a height resolves to a cached
        /// location, and read back by Show as the result.
        /// </summary>
        public ApiLocation Location { get; set; }

        public AskHeightPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            if (Location != null)
            {
                // Heights 1 to 6 make that many buttons visible. Any other value sets none, and no
                // button is ever hidden here.
                switch (Location.Height)
                {
                    case 6:
                        button1.IsVisible = true;
                        button2.IsVisible = true;
                        button3.IsVisible = true;
                        button4.IsVisible = true;
                        button5.IsVisible = true;
                        button6.IsVisible = true;
                        break;
                    case 5:
                        button1.IsVisible = true;
                        button2.IsVisible = true;
                        button3.IsVisible = true;
                        button4.IsVisible = true;
                        button5.IsVisible = true;
                        break;
                    case 4:
                        button1.IsVisible = true;
                        button2.IsVisible = true;
                        button3.IsVisible = true;
                        button4.IsVisible = true;
                        break;
                    case 3:
                        button1.IsVisible = true;
                        button2.IsVisible = true;
                        button3.IsVisible = true;
                        break;
                    case 2:
                        button1.IsVisible = true;
                        button2.IsVisible = true;
                        break;
                    case 1:
                        button1.IsVisible = true;
                        break;
                }
                numberLabel.Text = Location.Number;
            }
            // Focusing the entry lets a scanned value arrive in it without a tap.
            scannerEntry.Focus();
        }

        void heightButton_Pressed(object sender, EventArgs e)
        {
            string newLocationNumber;
            int newHeight = Int32.Parse(((Button)sender).Text);
            // Drops the last character and appends the height. For example, a number ending in 3
            // with button 5 pressed becomes the same number ending in 5.
            newLocationNumber = Location.Number.Substring(0, Location.Number.Length - 1) + newHeight;
            // Exact string match against the cache; when nothing matches, the page stays open and
            // Location is unchanged.
            ApiLocation newLocation = LocationCache.Instance.Locations.Find(x => x.Number.Equals(newLocationNumber));
            if (newLocation != null)
            {
                Location = newLocation;
                numberLabel.Text = Location.Number;
                Navigation.PopModalAsync(true);
            }
        }

        public static async Task<ApiLocation> Show(ApiLocation location)
        {
            ((App)App.Current).Beep(2);
            // Auto-reset handle released by the Disappearing event below.
            EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
            var page = new AskHeightPage();
            page.Location = location;
            EventHandler closed = (sender2, e2) => {
                waitHandle.Set();
            };
            page.Disappearing += closed;
            await App.Current.MainPage.Navigation.PushModalAsync(page, true);
            // The wait runs on a worker thread so the UI thread stays free to show the page and
            // raise Disappearing.
            await Task.Run(() => waitHandle.WaitOne());
            page.Disappearing -= closed;
            waitHandle.Dispose();
            // The input location when the page was closed without a match.
            return page.Location;
        }

        void closeButton_Pressed(object sender, EventArgs e)
        {
            // Closing without a choice leaves Location unchanged, so Show returns the location it
            // was given.
            Navigation.PopModalAsync(true);
        }

        void scannerEntry_Completed(object sender, EventArgs e)
        {
            Entry textBox = (Entry)sender;
            if (!string.IsNullOrWhiteSpace(textBox.Text))
            {
                string newLocationNumber;
                int newHeight;
                ApiLocation newLocation = null;
                // Non-numeric input leaves newLocation null, so it is treated like an unknown
                // location.
                if (Int32.TryParse(textBox.Text.Trim(), out newHeight))
                {
                    newLocationNumber = Location.Number.Substring(0, Location.Number.Length - 1) + newHeight;
                    newLocation = LocationCache.Instance.Locations.Find(x => x.Number.Equals(newLocationNumber));
                }
                if (newLocation != null)
                {
                    Location = newLocation;
                    numberLabel.Text = Location.Number;
                    Navigation.PopModalAsync(true);
                }
                else
                {
                    // Clearing and refocusing the entry lets the next entry be tried without
                    // leaving the page.
                    textBox.Text = "";
                    textBox.Focus();
                }
            }
        }

    }
}
