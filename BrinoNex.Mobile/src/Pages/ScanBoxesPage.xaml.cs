/*
 * Drives a two-step scanning screen: a pallet code is entered first, then box labels are scanned
 * and posted one by one against that pallet. Completing the pallet entry normalises the code,
 * opens a fresh list of scanned boxes and queues server lookups for the pallet details and its
 * current box count. Each box scan is checked for format and for duplicates in that list before
 * being posted. After a successful post the count is re-read from the server, and when it equals
 * the pallet's expected amount the user can start over with a new pallet.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Controls;
using Xamarin.Essentials;
using BrinoNex.Mobile.Services;
using BrinoNex.Mobile.Helpers;

namespace BrinoNex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanBoxesPage : ContentPage, INotifyPropertyChanged
    {
        public static readonly BindableProperty ScannedLinesProperty = BindableProperty.Create(nameof(ScannedLinesProperty), typeof(ObservableCollection<string>), typeof(ScanBoxesPage), null, BindingMode.TwoWay);
        public static readonly BindableProperty ScannedCountProperty = BindableProperty.Create(nameof(ScannedCountProperty), typeof(int), typeof(ScanBoxesPage), 0, BindingMode.TwoWay);
        public static readonly BindableProperty ApiLocationUnitInfoProperty = BindableProperty.Create(nameof(ApiLocationUnitInfoProperty), typeof(ApiLocationUnitInfo), typeof(ScanBoxesPage), null, BindingMode.TwoWay);
        /// <summary>
        /// Each setter stores through the bindable property and then raises change notification
        /// under the CLR property name via the caller-name default.
        /// </summary>
        public ObservableCollection<string> ScannedLines { get { return (ObservableCollection<string>)GetValue(ScannedLinesProperty); } set { SetValue(ScannedLinesProperty, value); OnPropertyChanged(); } }
        public int ScannedCount { get { return (int)GetValue(ScannedCountProperty); } set { SetValue(ScannedCountProperty, value); OnPropertyChanged(); } }
        public ApiLocationUnitInfo ApiLocationUnitInfo { get { return (ApiLocationUnitInfo)GetValue(ApiLocationUnitInfoProperty); } set { SetValue(ApiLocationUnitInfoProperty, value); OnPropertyChanged(); } }

        /// <summary>
        /// Holds the entry's starting background, so the orange and red flashes always restore to
        /// it rather than to whatever colour is showing at the time.
        /// </summary>
        Color boxesScanEntryColor;

        public ScanBoxesPage()
        {
            InitializeComponent();
            boxesScanEntryColor = boxesScanEntry.BackgroundColor;
        }

        protected override void OnAppearing()
        {
            // The page is its own binding context, so XAML bindings read the properties declared
            // above.
            BindingContext = this;
            ssccEntry.Focus();

        }

        void ssccEntry_Completed(object sender, System.EventArgs e)
        {
            // Whatever CheckPalletInput returns replaces the typed text; that value is the one
            // stored in history, looked up and later posted as the pallet barcode.
            ssccEntry.Text = InputHelper.CheckPalletInput(ssccEntry.Text);
            // A new empty list both opens the gate checked at the start of the box handler and
            // clears the duplicate check for this pallet.
            ScannedLines = new ObservableCollection<string>();
            boxesScanEntry.Focus();

            ((App)Xamarin.Forms.Application.Current).History.LastSSCC = ssccEntry.Text;


            // The lookups run on the UI thread after this handler, which does not wait for them.
            // A box scanned before they finish posts and counts using ssccEntry.Text.
            Device.BeginInvokeOnMainThread(async () => {

                ApiLocationUnitInfo = await SSCCService.Details(ssccEntry.Text);

                // A null lookup result passes a null code here; a null answer beeps, alerts and
                // leaves ScannedCount as it was.
                var apiUnitColli = await UnitColliService.Get(ApiLocationUnitInfo?.SSCC);
                if (apiUnitColli == null)
                {
                    ((App)Xamarin.Forms.Application.Current).Beep(1);
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Mislukt", "Het is mislukt om de pallet op te halen", "Ok");
                    return;
                }

                // The count comes from the server, so boxes scanned in earlier sessions for this
                // pallet are included.
                ScannedCount = apiUnitColli.ColliScanned;

            });
        }

        async void boxesScanEntry_Completed(object sender, System.EventArgs e)
        {
            if (ScannedLines != null)
            {
                // Non-"00" codes need more than 3 characters and "00" codes more than 21; "12345"
                // passes, "abc" fails, and a label starting "(00)" passes on length alone.
                if ((!boxesScanEntry.Text.StartsWith("00") && boxesScanEntry.Text.Length > 3) || boxesScanEntry.Text.Length > 21)
                {
                    if (!ScannedLines.Contains(boxesScanEntry.Text))
                    {
                        var originalColor = boxesScanEntryColor;
                        // Orange and disabled while the post is awaited, so no second scan can be
                        // submitted meanwhile.
                        boxesScanEntry.BackgroundColor = Color.Orange;
                        boxesScanEntry.IsEnabled = false;

                        var success = await UnitColliService.Add(new ApiUnitColli()
                        {
                            Barcode = ssccEntry.Text,
                            ScanLabelBarcodes = boxesScanEntry.Text,
                        });

                        boxesScanEntry.IsEnabled = true;
                        boxesScanEntry.BackgroundColor = originalColor;

                        // Any result other than true takes the failure branch.
                        if (success == true)
                        {
                            addItemListView(boxesScanEntry.Text);
                        }
                        else
                        {
                            ((App)Xamarin.Forms.Application.Current).Beep(1);
                            // The alert is not awaited, so the entry is cleared and refocused
                            // while it is still showing.
                            Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Mislukt", "Doos NIET ingeslagen, mogelijk is label niet goed of is er geen verbinding.", "Ok");
                        }
                    }
                    else
                    {
                        ((App)Xamarin.Forms.Application.Current).Beep(1);
                        Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Verkeerde doos", "Deze doos is reeds gescant", "Ok");

                        var originalColor = boxesScanEntryColor;
                        boxesScanEntry.BackgroundColor = Color.Red;
                        // The text is cleared only after this three-second flash, because the
                        // clearing below runs after the await.
                        await Task.Delay(3000);
                        boxesScanEntry.BackgroundColor = originalColor;
                    }
                }
                else
                {
                    ((App)Xamarin.Forms.Application.Current).Beep(1);
                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Verkeerde barcode", "Scan geen SSCC of de lengte moet langer zijn dan 3 of 21", "Ok");
                }
            }
            // Also runs when no pallet is open, so such scans are dropped without a message.
            boxesScanEntry.Text = "";


            boxesScanEntry.Focus();
        }

        async void addItemListView(string line)
        {
            // Newest scan goes on top.
            ScannedLines.Insert(0, line);
            // The collection reference is unchanged, so notification is raised by hand.
            OnPropertyChanged(nameof(ScannedLines));

            // Called without await from the box handler, so this refresh finishes after that
            // handler has cleared and refocused the entry.
            var apiUnitColli = await UnitColliService.Get(ssccEntry.Text);
            ScannedCount = apiUnitColli.ColliScanned;

            // Exact equality: with a ColliAmount of 12, only a refreshed count of exactly 12
            // prompts.
            if (ApiLocationUnitInfo != null && ScannedCount == ApiLocationUnitInfo.ColliAmount)
            {
                ((App)Xamarin.Forms.Application.Current).Beep(1);

                // "Ok" returns true and resets for a new pallet; "Nee" keeps scanning the same
                // one.
                if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Klaar", "Het aantal is bereikt, beginnen aan een andere pallet?", "Ok", "Nee"))
                {
                    startOver();
                }
            }
        }

        void startOver()
        {
            // Clearing the info blanks the bound labels, and box scans wait for the next pallet.
            // ScannedCount is not reset here and keeps showing until the next pallet lookup.
            ApiLocationUnitInfo = null;
            // With the list null, box scans are ignored until the next pallet entry completes.
            ScannedLines = null;
            boxesScanEntry.Text = "";
            ssccEntry.Text = "";
            ssccEntry.Focus();
        }

        async void newButton_Pressed(object sender, System.EventArgs e)
        {
            // Fills both entries with fixed sample codes; the pallet entry's completion is not
            // raised, so the box scan is posted only if a pallet list is already open.
            ssccEntry.Text = "287136960607691430";
            boxesScanEntry.Text = @"(00)087136966298859896(01)98713279185433(3102)001500(11)250429(10)00065837[GS](7031)528312[GS](91)18543047696629885989615000122[GS](7007)250428[GS](7030)528312[GS](416)8713279000245(92)1,22[GS](3302)001622(93)182025";
            boxesScanEntry.InvokeComplete();
        }
    }
}
