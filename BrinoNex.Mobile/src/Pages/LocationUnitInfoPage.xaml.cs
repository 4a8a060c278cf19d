/*
 * Lets the user look up a pallet by its code and print a label for it. The search button and the
 * entry's Completed event both run showSscc, which normalizes the text, records it in the app
 * history, fetches the unit through SSCCService and binds it to SelectedItem, or alerts the user.
 * The print button asks PrinterPage for a printer and prints the current SelectedItem's SSCC.
 */
using System;
using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LocationUnitInfoPage : ContentPage
	{
		/// <summary>
		/// The default is an empty ApiLocationUnitInfo, so SelectedItem is not null before the
		/// first lookup.
		/// </summary>
		public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItemProperty", typeof(ApiLocationUnitInfo), typeof(LocationUnitInfoPage), new ApiLocationUnitInfo(), BindingMode.OneWay);

		public LocationUnitInfoPage()
		{
			// Bindings resolve against this page's own properties, such as SelectedItem.
			BindingContext = this;
			InitializeComponent();
			ssccEntry.Focus();
		}

		protected override void OnAppearing()
		{
			ssccEntry.Focus();
		}

		public ApiLocationUnitInfo SelectedItem
		{
			get
			{
				return (ApiLocationUnitInfo)GetValue(SelectedItemProperty);
			}
			set
			{
				SetValue(SelectedItemProperty, value);
				OnPropertyChanged(nameof(SelectedItem));
			}
		}

		void searchButton_Pressed(object sender, EventArgs e)
		{
			showSscc();
		}

		void ssccEntry_Completed(object sender, EventArgs e)
		{
			showSscc();
		}

		async Task showSscc()
		{
			var ssccText = Helpers.InputHelper.CheckPalletInput(ssccEntry.Text);
			((App)Application.Current).History.LastSSCC = ssccText;
			var result = await SSCCService.SetOnList(ssccText);

			// A null result means the fetch failed, while a result with Found false means no such
			// pallet.
			if (result != null)
			{
				if (result.Found)
				{
					SelectedItem = result;
					OnPropertyChanged("SelectedItem");
					ssccLabel.TextColor = result.Blocked ? Color.Red : Color.Black;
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

			// The entry is cleared and refocused on every path, ready for the next code.
			ssccEntry.Text = "";
			ssccEntry.Focus();
		}

		async void printButton_Pressed(object sender, EventArgs e)
		{
			var printer = await PrinterPage.Show();

			if (printer != null)
			{
				App.SelectedPrinter = printer;
				((App)Xamarin.Forms.Application.Current).History.LastPrinter = printer.Name;
				PrinterService.PrintLabel(SelectedItem.SSCC, printer.Id);
			}
		}
	}
}
