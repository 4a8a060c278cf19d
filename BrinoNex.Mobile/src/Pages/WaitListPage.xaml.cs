/*
 * Keeps a waiting list of scanned pallets and prints labels for them. Both the save button and the
 * entry's Completed event run setOnList. It normalises the scanned text, rejects an SSCC already
 * in ScannedLines and looks the pallet up through SSCCService. A pallet that is found is appended
 * to the list the page binds to. Printing needs a selected row: the user picks a printer, which is
 * remembered, and a label is printed for that row's SSCC.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Helpers;
using BrinoNex.Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaitListPage : ContentPage
    {
        ApiPrinter selectedPrinter;

        public WaitListPage()
        {
            // The page is its own binding source, so XAML bindings resolve against ScannedLines
            // and SelectedItem on this instance.
            BindingContext = this;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Focusing on appear lets scanner input land straight in the entry.
            ssccEntry.Focus();
        }

        /// <summary>
        /// The default value creator gives each page instance its own empty collection instead of
        /// one shared default instance.
        /// </summary>
        public static readonly BindableProperty ScannedLinesProperty = BindableProperty.Create(
            propertyName: "ScannedLinesProperty",
            returnType: typeof(System.Collections.ObjectModel.ObservableCollection<ApiLocationUnitInfo>),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: null,
            declaringType: typeof(WaitListPage),
            defaultValueCreator: bindable => new System.Collections.ObjectModel.ObservableCollection<ApiLocationUnitInfo>());

        /// <summary>
        /// The property is registered as "ScannedLinesProperty", so the setter also raises a change
        /// under the name "ScannedLines".
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ApiLocationUnitInfo> ScannedLines { get => (System.Collections.ObjectModel.ObservableCollection<ApiLocationUnitInfo>)GetValue(ScannedLinesProperty); set { SetValue(ScannedLinesProperty, value); OnPropertyChanged("ScannedLines"); } }

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
            propertyName: "SelectedItemProperty",
            returnType: typeof(ApiLocationUnitInfo),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: null,
            declaringType: typeof(WaitListPage));

        public ApiLocationUnitInfo SelectedItem { get => (ApiLocationUnitInfo)GetValue(SelectedItemProperty); set { SetValue(SelectedItemProperty, value); OnPropertyChanged("SelectedItem"); } }

        private async void saveButton_Pressed(object sender, EventArgs e)
        {
            await setOnList();
        }

        private async Task setOnList()
        {
            // The normalised number is stored as LastSSCC before the duplicate check, so rejected
            // scans are still recorded.
            var number = InputHelper.CheckPalletInput(ssccEntry.Text);
            ((App)App.Current).History.LastSSCC = number;

            // The SSCC must match exactly, so a differently formatted scan of the same pallet is
            // not caught here.
            if (ScannedLines.Any(x => x.SSCC.Equals(number)))
            {
                Application.Current.MainPage.DisplayAlert("Bezet", "Deze pallet is al aan de wachtrij toegevoegd.", "Ok");
                return;
            }

            // A null result shows the fetch-failed alert. Found false beeps and shows not-found.
            // Found true appends the item.
            var Item = await SSCCService.SetOnList(number);

            if (Item != null)
            {
                if (Item.Found)
                {
                    // A second submit of the same pallet that passed the check above during the
                    // lookup is not listed twice.
                    if (!ScannedLines.Any(x => x.SSCC.Equals(number)))
                        ScannedLines.Add(Item);
                    this.OnPropertyChanged("ScannedLines");
                }
                else
                {
                    ((App)Application.Current).Beep(1);

                    Application.Current.MainPage.DisplayAlert("SSCC", "Pallet niet gevonden", "Ok");
                }
            }
            else
            {
                Application.Current.MainPage.DisplayAlert("Mislukt", "Het is mislukt om de pallet op te halen", "Ok");
            }

            // Every path except the duplicate return clears and refocuses the entry, so a
            // duplicate scan stays visible.
            ssccEntry.Text = "";
            ssccEntry.Focus();
        }

        private async void printButton_Pressed(object sender, EventArgs e)
        {
            // SelectedItem stays null until a row is picked.
            if (SelectedItem != null)
            {
                var printer = await PrinterPage.Show();
                // A null printer means no choice was made, and nothing is printed.
                if (printer != null)
                {
                    App.SelectedPrinter = printer;

                    ((App)Application.Current).History.LastPrinter = printer.Name;

                    PrinterService.PrintLabel(SelectedItem.SSCC, printer.Id);
                }
            }
        }

        private async void ssccEntry_Completed(object sender, EventArgs e)
        {
            await setOnList();
        }

        private void cancelButton_Pressed(object sender, EventArgs e)
        {
            // A new collection is assigned through the setter, so bindings are notified of the
            // replacement.
            ScannedLines = new System.Collections.ObjectModel.ObservableCollection<ApiLocationUnitInfo>();
            ssccEntry.Text = "";
            ssccEntry.Focus();
        }
    }
}
