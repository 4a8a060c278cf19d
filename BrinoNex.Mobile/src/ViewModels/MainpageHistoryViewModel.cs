/*
 * Keeps the last location, SSCC, order and printer shown on the main page as bindable strings.
 * Each setter stores the value and raises PropertyChanged with the property's name, so bound views
 * refresh.
 */
using System.ComponentModel;

namespace BrinoNex.Mobile.ViewModels
{
    public class MainpageHistoryViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        string lastLocation;

        public string LastLocation
        {
            get { return lastLocation; }
            // The event fires on every assignment, including one that repeats the current value.
            set
            {
                this.lastLocation = value;
                // The string passed must match the property name exactly, or bindings to
                // LastLocation will not update.
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LastLocation"));
            }
        }

        string lastSSCC;

        public string LastSSCC
        {
            get { return lastSSCC; }
            set
            {
                lastSSCC = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LastSSCC"));
            }
        }

        string lastOrder;

        public string LastOrder
        {
            get { return lastOrder; }
            set
            {
                this.lastOrder = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LastOrder"));
            }
        }

        string lastPrinter;

        public string LastPrinter
        {
            get { return lastPrinter; }
            set
            {
                this.lastPrinter = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LastPrinter"));
            }
        }








    }
}
