/*
 * The application object builds the navigation stack with the main menu as its root and handles
 * the shared back message sent by page headers. At start it loads the branch's locations into
 * LocationCache and warns when the server cannot be reached. It also gives pages beep and alert
 * helpers. SelectedPrinter is static and History lives on the one App instance, so every page sees
 * the same printer choice and history.
 */
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Caches;
using BrinoNex.Mobile.Services;
using BrinoNex.Mobile.ViewModels;
using Plugin.SimpleAudioPlayer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public static ApiPrinter SelectedPrinter { get; set; }

        public MainpageHistoryViewModel History { get; } = new MainpageHistoryViewModel();

        public App()
        {
            InitializeComponent();
            // TERUG on any screen goes back one screen: the open modal page first.
            MessagingCenter.Subscribe<Application>(this, "SvHeader_MainMenuPressed", sender =>
            {
                // A modal page sits above the navigation stack, so it is closed first; PopAsync
                // alone would pop the pushed page hidden beneath it.
                if (MainPage.Navigation.ModalStack.Count > 0)
                {
                    MainPage.Navigation.PopModalAsync();
                }
                else
                {
                    MainPage.Navigation.PopAsync();
                }
            });
            MainPage = new NavigationPage(new MainPage());
        }

        protected override async void OnStart()
        {
            var locations = await LocationsService.AllForCurrentBranch();
            // A null or empty answer leaves the cache as it was instead of wiping it.
            if (locations != null && locations.Count > 0)
            {
                LocationCache.Instance.Locations = locations;
            }
            if (!await ConnectionService.IsConnected())
            {
                DisplayAlertMessage("Geen verbinding", "De server is niet bereikbaar, controleer de instellingen.");
            }
        }

        /// <summary>
        /// Plays the app's short sound count times.
        /// </summary>
        public void Beep(int count)
        {
            var player = CrossSimpleAudioPlayer.Current;
            player.Load(GetType().Assembly.GetManifestResourceStream("BrinoNex.Mobile.beep.wav"));
            for (int i = 0; i < count; i++)
            {
                player.Play();
            }
        }

        public void DisplayAlertMessage(string title, string message)
        {
            var alert = new AlertViewModel(title, message);
            // Sent to the main thread so that callers on any thread can use it, such as OnStart
            // after its awaits.
            Device.BeginInvokeOnMainThread(() => MainPage.DisplayAlert(alert.Title, alert.Message, "Ok"));
        }
    }
}
