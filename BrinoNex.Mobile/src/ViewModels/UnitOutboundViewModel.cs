using System.ComponentModel;
using BrinoNex.ApiModels;

namespace BrinoNex.Mobile.ViewModels
{
    /// <summary>
    /// One planned pallet of an outbound line; ApiUnitOutbound is set once it is loaded.
    /// </summary>
    public class UnitOutboundViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ApiRepackType RepackType { get; set; }

        public ApiTicketLocationUnit ApiTicketLocationUnit { get; set; }

        public ApiUnitOutbound ApiUnitOutbound { get; set; }

        /// <summary>
        /// Loaded pallets are green, transfer pallets orange, pallets still to load white.
        /// </summary>
        public string BackgroundColor
        {
            get
            {
                if (ApiUnitOutbound != null)
                {
                    return "DarkSeaGreen";
                }
                return ApiTicketLocationUnit.IsTransferPallet ? "Orange" : "White";
            }
        }

        /// <summary>
        /// What the pallet gives the line under its repack type.
        /// </summary>
        public string Amount
        {
            get
            {
                switch (RepackType)
                {
                    case ApiRepackType.Colli:
                        return $"{ApiTicketLocationUnit.Colli} colli";
                    case ApiRepackType.Netto:
                        return $"{ApiTicketLocationUnit.Netto}kg";
                    case ApiRepackType.Bruto:
                        return $"{ApiTicketLocationUnit.Bruto}kg";
                    default:
                        return $"{ApiTicketLocationUnit.LocationUnit.ColliAmount} colli";
                }
            }
        }

        /// <summary>
        /// Tells the bindings that the row changed.
        /// </summary>
        public void Update()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BackgroundColor)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Amount)));
        }
    }
}
