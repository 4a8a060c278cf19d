/*
 * Registers a one-way bindable string property named "Title" on this partial page, defaulting to
 * "Inslag" when no value is set.
 */
using Xamarin.Forms.Xaml;
using BrinoNex.Mobile.Controls;

namespace BrinoNex.Mobile.Pages {
    public partial class InboundOrdersPage : Xamarin.Forms.ContentPage, ISvContentPage {
        public static readonly Xamarin.Forms.BindableProperty TitleProperty = Xamarin.Forms.BindableProperty.Create("Title", typeof(string), typeof(InboundOrdersPage), "Inslag", Xamarin.Forms.BindingMode.OneWay);
    }
}
