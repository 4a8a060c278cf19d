/*
 * Exposes a start code and a barcode as bindable strings that raise PropertyChanged whenever they
 * are set.
 */
using System.ComponentModel;

namespace BrinoNex.Mobile.ViewModels
{
    public class ScanLabelViewModel : INotifyPropertyChanged
    {
        string startCode;
        string barCode;

        public event PropertyChangedEventHandler PropertyChanged;

        public string StartCode
        {
            get { return startCode; }
            set
            {
                startCode = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StartCode"));
            }
        }

        public string Barcode
        {
            get { return barCode; }
            set
            {
                barCode = value;
                // The event uses the property name Barcode, not the field name barCode, because
                // bindings listen for the property's spelling.
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Barcode"));
            }
        }
    }
}
