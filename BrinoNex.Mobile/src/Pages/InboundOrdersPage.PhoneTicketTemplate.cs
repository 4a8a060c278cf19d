/*
 * Builds the list cell used on phone layouts for inbound orders: a one-row grid of three labels
 * for order number, dock number and origin name, each bound to the row's data item, with the
 * grid's background color bound too. The factory delegate is wrapped in a DataTemplate and run
 * once through CreateContent, so each call returns a new cell with its own name scope.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using BrinoNex.Mobile.Controls;

namespace BrinoNex.Mobile.Pages
{
    public partial class InboundOrdersPage : ContentPage, ISvContentPage
    {
        private ViewCell LoadPhoneTicketTemplate()
        {
            // CreateContent returns object; the cast holds because the delegate below returns a
            // ViewCell.
            return (ViewCell)new DataTemplate(() =>
            {
                var root = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                // Paths resolve against the cell's BindingContext, so the row item supplies
                // BackgroundColor as well as the label texts.
                root.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor"));
                var viewcell = new ViewCell
                {
                    View = root
                };
                // A separate name scope per cell keeps any names registered inside the template
                // apart from the page's names.
                NameScope.SetNameScope(viewcell, new NameScope());

                // Parsing strings with GridLengthTypeConverter matches XAML: "58" is an absolute
                // height.
                root.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("58") });

                root.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("110") });
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("70") });
                // "*" gives origin the rest of the width, e.g. a 360-unit row leaves 360 − 110 −
                // 70 = 180.
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });

                var numberLabel = new Label
                {
                    Style = Application.Current.Resources["listValue"] as Style
                };
                numberLabel.SetValue(Grid.ColumnProperty, 0);
                numberLabel.SetBinding(Label.TextProperty, new Binding("Number"));
                // Centering vertically keeps each label's text mid-row within the fixed 58-unit
                // height.
                numberLabel.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                root.Children.Add(numberLabel);

                var dockNumberLabel = new Label
                {
                    Style = Application.Current.Resources["listValue"] as Style
                };
                dockNumberLabel.SetValue(Grid.ColumnProperty, 1);
                dockNumberLabel.SetBinding(Label.TextProperty, new Binding("DockNumber"));
                dockNumberLabel.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                root.Children.Add(dockNumberLabel);

                var originNameLabel = new Label
                {
                    Style = Application.Current.Resources["listValue"] as Style
                };
                originNameLabel.SetValue(Grid.ColumnProperty, 2);
                originNameLabel.SetBinding(Label.TextProperty, new Binding("OriginName"));
                originNameLabel.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                root.Children.Add(originNameLabel);

                return viewcell;
            }).CreateContent();
        }
    }
}
