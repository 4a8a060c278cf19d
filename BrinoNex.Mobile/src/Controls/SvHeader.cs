/*
 * Reusable header view exposing a bindable Title and broadcasting a message when its home menu is
 * pressed.
 */
using System;
using Xamarin.Forms;

namespace BrinoNex.Mobile.Controls
{
	[Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class SvHeader : Xamarin.Forms.ContentView
	{
		public string Title
        {
			get
			{
				return (string)GetValue(TitleProperty);
			}
			set
			{
				SetValue(TitleProperty, value);
				OnPropertyChanged(nameof(Title));
			}
		}       
        
		public SvHeader ()
		{
            // Binds the view to itself so its XAML bindings read Title from this instance.
            BindingContext = this;
			InitializeComponent ();
            
        }


        void homeMenu_Pressed(object sender, EventArgs e)
        {
            // Subscribers must listen for this message name with Application as the sender type.
            Xamarin.Forms.MessagingCenter.Send(Xamarin.Forms.Application.Current, "SvHeader_MainMenuPressed");
        }    
        
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            nameof(Title), typeof(string), typeof(SvHeader), "");
	}
}
