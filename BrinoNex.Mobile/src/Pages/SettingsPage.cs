/*
 * Lets the user edit the stored API address and branch id. On appearing, the page loads both
 * values into its entries and focuses the URL entry; on save, it stores them, clears the API
 * client and reloads locations for the branch on a background task while the page closes.
 */
using System;
using System.Threading.Tasks;
using BrinoNex.Mobile.Api;
using BrinoNex.Mobile.Caches;
using BrinoNex.Mobile.Interfaces;
using BrinoNex.Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SettingsPage : Xamarin.Forms.ContentPage
	{
		public SettingsPage()
		{
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			DependencyService.Get<IKeyboardHelper>().ShowKeyboard();
			apiUrlEntry.Text = Preferences.Get("ApiUrl", "http://api.wholesaler.example");
			branchIdEntry.Text = Preferences.Get("BranchId", 1).ToString();
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Task.Delay(250);
				apiUrlEntry.Focus();
			});
		}

		private async void saveButton_Pressed(object sender, EventArgs e)
		{
			Preferences.Set("ApiUrl", apiUrlEntry.Text);
			int branchId;
			// Empty or non-numeric input saves branch 1; for example, "abc" stores 1.
			if (!int.TryParse(branchIdEntry.Text, out branchId))
			{
				branchId = 1;
			}
			Preferences.Set("BranchId", branchId);
			ApiClient.Clear();
			Task t = new Task(() =>
			{
				var locations = LocationsService.AllForCurrentBranch().Result;
				// A null or empty result leaves the cached locations unchanged.
				if (locations != null && locations.Count > 0)
				{
					LocationCache.Instance.Locations = locations;
				}
			});
			t.Start();
			DependencyService.Get<IKeyboardHelper>().HideKeyboard();
			// The pop is not awaited, so the page closes while the location reload may still be
			// running.
			Navigation.PopAsync(true);
			await t;
		}
	}
}
