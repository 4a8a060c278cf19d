/*
 * The main menu page binds to itself, so its XAML reads History, the shared
 * MainpageHistoryViewModel kept on App. Each button handler pushes a newly created screen onto the
 * navigation stack. Inbound and outbound both open InboundOrdersPage and differ only by TicketType
 * and, for outbound, a Title.
 */
using System;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Pages;
using BrinoNex.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile
{
    /// <summary>
    /// The main menu: a button for each screen, and the last location, SSCC, order and printer.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            // The page is its own binding context, so XAML bindings resolve against its History
            // property.
            BindingContext = this;
            InitializeComponent();
        }

        /// <summary>
        /// Read through Application.Current on each access, so every MainPage instance shows the
        /// same history object held by App.
        /// </summary>
        public MainpageHistoryViewModel History => ((App)Application.Current).History;

        void inboundButton_Pressed(object sender, EventArgs e)
        {
            Navigation.PushAsync(new InboundOrdersPage { TicketType = ApiTicketType.Inwards });
        }

        void outboundButton_Pressed(object sender, EventArgs e)
        {
            // Only the outbound variant sets Title; inbound keeps whatever title InboundOrdersPage
            // has by default.
            Navigation.PushAsync(new InboundOrdersPage { TicketType = ApiTicketType.Outbound, Title = "Uitslag" });
        }

        void loadingButton_Pressed(object sender, EventArgs e)
        {
            Navigation.PushAsync(new LoadingPage());
        }

        void moveButton_Pressed(object sender, EventArgs e)
        {
            Navigation.PushAsync(new MovePage());
        }

        void mergeButton_Pressed(object sender, EventArgs e)
        {
            Navigation.PushAsync(new MergePage());
        }

        void transferButton_Pressed(object sender, EventArgs e)
        {
            Navigation.PushAsync(new TransferCollisPage());
        }

        void moveLayersButton_Pressed(object sender, EventArgs e)
        {
            Navigation.PushAsync(new MoveLayersPage());
        }

        void scanBoxesButton_Pressed(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ScanBoxesPage());
        }

        void infoButton_Pressed(object sender, EventArgs e)
        {
            Navigation.PushAsync(new LocationUnitInfoPage());
        }

        void waitListButton_Pressed(object sender, EventArgs e)
        {
            Navigation.PushAsync(new WaitListPage());
        }

        void settingsButton_Pressed(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SettingsPage());
        }
    }
}
