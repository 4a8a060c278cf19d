using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using BrinoNex.Mobile.Controls;

namespace BrinoNex.Mobile.Pages
{
    public partial class InboundOrdersPage : ContentPage, ISvContentPage
    {
        /// <summary>
        /// Each row is a fixed 58-unit-high grid whose columns are 110 for the order number, 70 for
        /// the dock number and the remainder for the origin name.
        /// </summary>
        private ViewCell LoadPhoneTicketTemplate()
        {
            return (ViewCell)new DataTemplate(() =>
            {
                var root = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                // The row tint binds to the item's own BackgroundColor, so each order supplies its
                // colour; an item without that property leaves the grid uncoloured.
                root.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor"));
                var viewcell = new ViewCell
                {
                    View = root
                };
                // A fresh name scope per cell keeps names inside one row from clashing with those
                // of other rows.
                NameScope.SetNameScope(viewcell, new NameScope());

                root.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("58") });

                root.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("110") });
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("70") });
                // "*" gives the origin column whatever width is left after the fixed 180 units.
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });

                var label = new Label
                {
                    Style = Application.Current.Resources["listValue"] as Style
                };
                label.SetValue(Grid.ColumnProperty, 0);
                label.SetBinding(Label.TextProperty, new Binding("Number"));
                label.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                root.Children.Add(label);

                var label1 = new Label
                {
                    Style = Application.Current.Resources["listValue"] as Style
                };
                label1.SetValue(Grid.ColumnProperty, 1);
                label1.SetBinding(Label.TextProperty, new Binding("DockNumber"));
                label1.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                root.Children.Add(label1);

                var label2 = new Label
                {
                    Style = Application.Current.Resources["listValue"] as Style
                };
                label2.SetValue(Grid.ColumnProperty, 2);
                label2.SetBinding(Label.TextProperty, new Binding("OriginName"));
                label2.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                root.Children.Add(label2);

                return viewcell;
            }).CreateContent();
        }
    }
}
