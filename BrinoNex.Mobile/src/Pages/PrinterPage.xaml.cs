/*
 * Lets the user pick a printer from a modal list and hands the choice back to an awaiting caller.
 * Show pushes the page, waits until it disappears, then reads SelectedPrinter.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrinterPage : ContentPage
    {
        public PrinterPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            Task.Run(async () => {
                // Wait for the animation to end, otherwise the page will glitch out
                await Task.Delay(300);
                var printers = await PrinterService.All();
                // The list loads on a pool thread, so the list's ItemsSource is assigned back on
                // the main thread.
                Device.BeginInvokeOnMainThread(() => printersListView.ItemsSource = printers);
            });
        }

        public ApiPrinter SelectedPrinter
        {
            get
            {
                if (printersListView.SelectedItem != null)
                {
                    // Reading this property records the selection in App and in the history's last
                    // printer.
                    App.SelectedPrinter = (ApiPrinter)printersListView.SelectedItem;
                    ((App)Application.Current).History.LastPrinter = App.SelectedPrinter.Name;
                }
                return (ApiPrinter)printersListView.SelectedItem;
            }
        }

        void printButton_Pressed(object sender, EventArgs e)
        {
            if (printersListView.SelectedItem != null)
            {
                // Popping the page raises Disappearing, which releases the wait in Show.
                Navigation.PopModalAsync(true);
            }
        }

        public static async Task<ApiPrinter> Show()
        {
            // Disappearing signals this handle.
            EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
            var page = new PrinterPage();
            EventHandler closed = (sender, e) =>
            {
                waitHandle.Set();
            };
            page.Disappearing += closed;
            await Application.Current.MainPage.Navigation.PushModalAsync(page);
            // The blocking wait runs on a pool thread so the UI thread stays free.
            await Task.Run(() => waitHandle.WaitOne());
            page.Disappearing -= closed;
            waitHandle.Dispose();

            // This is null if the page closed with nothing selected.
            return page.SelectedPrinter;
        }
    }
}
