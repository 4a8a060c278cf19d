/*
 * Collects one lead pallet code and a series of further pallet codes, then sends them as one
 * combine request with the chosen printer's id. The first entry's Completed handler validates the
 * lead code and moves focus to the second entry. Each valid second scan is added to ScannedLines,
 * and that entry is cleared for the next scan. Merging needs a lead code and at least one scanned
 * line, asks for a printer if none is selected, and resets the page on a valid result.
 */
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Helpers;
using BrinoNex.Mobile.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoNex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MergePage : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// defaultValueCreator gives each page its own empty collection, so scans can be inserted
        /// before anything assigns ScannedLines.
        /// </summary>
        public static readonly BindableProperty ScannedLinesProperty =
            BindableProperty.Create("ScannedLinesProperty",
                                    typeof(ObservableCollection<String>),
                                    typeof(MergePage),
                                    null,
                                    BindingMode.OneWayToSource,
                                    defaultValueCreator: bindable => new ObservableCollection<String>());
        public MergePage()
        {
            // Set before InitializeComponent so the XAML bindings resolve against this page's own
            // properties, such as ScannedLines.
            BindingContext = this;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Focus moves only when the lead entry is empty, so a lead code already entered is
            // kept when the page reappears.
            if (String.IsNullOrWhiteSpace(ssccEntry.Text))
            {
                ssccEntry.Focus();
            }
        }

        public ObservableCollection<String> ScannedLines
        {
            get
            {
                return (ObservableCollection<String>)GetValue(ScannedLinesProperty);
            }
            set
            {
                SetValue(ScannedLinesProperty, value);
                OnPropertyChanged();
            }
        }
        private async void ssccEntry_Completed(object sender, EventArgs e)
        {
            ssccEntry.Text = InputHelper.CheckPalletInput(ssccEntry.Text);
            // An empty result from CheckPalletInput counts as a rejected scan: the field turns red
            // and keeps focus.
            if (ssccEntry.Text != "")
            {
                ssccEntry.BackgroundColor = Color.DarkSeaGreen;
                secondSSccEntry.Focus();
            }
            else
            {
                ssccEntry.BackgroundColor = Color.Red;
                ssccEntry.Focus();
            }
        }

        private void secondSSccEntry_Completed(object sender, EventArgs e)
        {
            secondSSccEntry.Text = InputHelper.CheckPalletInput(secondSSccEntry.Text);

            if (secondSSccEntry.Text != "")
            {
                secondSSccEntry.BackgroundColor = Color.DarkSeaGreen;
                // Newest scan goes first: scanning A then B gives [B, A].
                ScannedLines.Insert(0, secondSSccEntry.Text);
                OnPropertyChanged(nameof(ScannedLines));
                secondSSccEntry.Text = "";
                secondSSccEntry.Focus();
            }
            else
            {
                secondSSccEntry.BackgroundColor = Color.Red;
                secondSSccEntry.Focus();
            }
        }

        private async void cancelButton_Pressed(object sender, EventArgs e)
        {
            // The collection is replaced rather than cleared, and the setter raises
            // PropertyChanged so bindings pick up the new instance.
            ScannedLines = new ObservableCollection<String>();
            ssccEntry.Text = "";
            ssccEntry.BackgroundColor = Color.White;
            secondSSccEntry.Text = "";
            secondSSccEntry.BackgroundColor = Color.White;
            ssccEntry.Focus();
        }

        private async void mergeButton_Pressed(object sender, EventArgs e)
        {
            // Without a lead code or any scanned line, pressing merge does nothing and shows no
            // message.
            if (ssccEntry.Text.Length > 0 && ScannedLines.Count > 0)
            {
                if (App.SelectedPrinter == null)
                {
                    App.SelectedPrinter = await PrinterPage.Show();
                    // A dialog closed without a printer sends nothing.
                    if (App.SelectedPrinter == null)
                        return;
                }
                var combine = new ApiCombineUnits();
                combine.LeadSSCC = ssccEntry.Text;
                combine.SSCCNumbers = new List<String>();
                // The lead code is also the first number in the list, followed by the scans newest
                // first. With lead L and scans A then B, this gives [L, B, A].
                combine.SSCCNumbers.Add(ssccEntry.Text);
                combine.SSCCNumbers.AddRange(ScannedLines);
                combine.Printer_Id = App.SelectedPrinter.Id;
                ((App)App.Current).History.LastSSCC = ssccEntry.Text;
                var result = await CombineUnitsService.Add(combine);

                // A null result leaves every entry as it was and shows no alert.
                if (result != null)
                {
                    if (result.Valid)
                    {
                        ScannedLines = new ObservableCollection<String>();
                        ssccEntry.Text = "";
                        ssccEntry.BackgroundColor = Color.White;
                        secondSSccEntry.Text = "";
                        secondSSccEntry.BackgroundColor = Color.White;
                        ssccEntry.Focus();
                    }
                    else
                    {
                        // The entries are kept so the user can correct them after reading the
                        // service's message.
                        App.Current.MainPage.DisplayAlert("Samenvoegen", result.Message, "Ok");
                    }
                }
            }
        }
    }
}
