/*
 * Wraps one ticket stock line and its optional loading status, and turns them into two display
 * texts whose content depends on the line's repack type. Both texts are computed on every read.
 * The class raises PropertyChanged for UnitsAsString and ScannedAsString when the status is
 * replaced, when Update is called, and, for ScannedAsString only, when ToString runs. Assigning
 * TicketStockLine raises nothing, so callers must call Update afterwards for bound views to see
 * the change.
 */
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Common;
using System.Collections.Generic;
using System.ComponentModel;

namespace BrinoNex.Mobile.ViewModels
{
    public class TicketStockLineViewModel : INotifyPropertyChanged
    {

        private ApiTicketLineStatus ticketLineStatus;

        public event PropertyChangedEventHandler PropertyChanged;

        public ApiTicketStockLine TicketStockLine { get; set; }

        public ApiTicketLineStatus TicketLineStatus
        {
            get { return ticketLineStatus; }
            // Only the two derived texts are announced; a binding on TicketLineStatus itself gets
            // no notification.
            set
            {
                this.ticketLineStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("UnitsAsString"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ScannedAsString"));
            }
        }

        /// <summary>
        /// Listan av En-skvisa eller Orderoutboundmodels som pekar mot en specifik ticketrad.
        /// </summary>
        public List<UnitOutboundViewModel> UnitOutboundViewModels { get; set; }

        public override string ToString()
        {
            // Calling ToString raises ScannedAsString as a side effect, but not UnitsAsString.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ScannedAsString"));
            // Null-conditional access turns a missing line into a single space rather than an
            // exception.
            return this.TicketStockLine?.ArticleNumberInternal + " " + this.TicketStockLine?.ArticleName;
        }

        /// <summary>
        /// Den här metoden används när vi vill uppdatera UI efter att någon data-binding har ändrats - t.ex. att listan i OrderoutboundViewModel har uppdaterats
        /// </summary>
        public void Update()
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("UnitsAsString"));
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ScannedAsString"));
        }

        public string UnitsAsString
        {
            get
            {
                string unitsAsString = "";

                //Ticketrad OCH LineStatus
                if (TicketStockLine != null && TicketLineStatus != null)
                {
                    // With a status, None shows loaded against planned units, while Colli, Netto
                    // and Bruto show only the loaded unit count; any other RepackType value leaves
                    // the text empty. For example, LoadedUnits 4, Units 10 and EmballageName "Euro
                    // pallet wooden large" give "4 / 10 x Euro pallet wooden...", because Shorten
                    // keeps 18 characters and appends three dots.
                    switch (TicketStockLine.RepackType)
                    {
                        case ApiRepackType.None:
                            unitsAsString = $"{this.TicketLineStatus.LoadedUnits} / {this.TicketStockLine.Units} x {this.TicketStockLine.EmballageName.Shorten()}";
                            break;

                        case ApiRepackType.Colli:
                        case ApiRepackType.Netto:
                        case ApiRepackType.Bruto:
                            unitsAsString = $"Gescant: {this.TicketLineStatus.LoadedUnits} {this.TicketStockLine.EmballageName.Shorten()}";
                            break;
                    }
                }


                //Ticketrad men INTE LineStatus
                else if (this.TicketStockLine != null && TicketLineStatus == null)
                {
                    // Without a status, only the planned count is shown, for example "10 x Euro
                    // pallet wooden..."; with no stock line at all, the text stays empty.
                    unitsAsString = $"{this.TicketStockLine.Units} x {this.TicketStockLine.EmballageName.Shorten()}";
                }

                return unitsAsString;
            }
        }

        public string ScannedAsString
        {
            get
            {
                string returnString = "";

                if (TicketStockLine != null && TicketLineStatus != null)
                {
                    // Each repack type compares the loaded amount with its own target: units for
                    // None, colli for Colli, and kilograms for Netto and Bruto. The enum name is
                    // appended as a label, so LoadedNetto 120 and Netto 500 give "120kg / 500kg
                    // Netto".
                    switch (TicketStockLine.RepackType)
                    {
                        case ApiRepackType.None:
                            // Unlike in UnitsAsString, the emballage name is not shortened here.
                            returnString = $"{TicketLineStatus.LoadedUnits} / {TicketStockLine.Units} x {TicketStockLine.EmballageName}";
                            break;

                        case ApiRepackType.Colli:
                            returnString = $"{TicketLineStatus.LoadedColli} / {TicketStockLine.ColliAmount} {TicketStockLine.RepackType.ToString()}";
                            break;

                        case ApiRepackType.Netto:
                            returnString = $"{TicketLineStatus.LoadedNetto}kg / {TicketStockLine.Netto}kg {TicketStockLine.RepackType.ToString()}";
                            break;

                        case ApiRepackType.Bruto:
                            returnString = $"{TicketLineStatus.LoadedBrutto}kg / {TicketStockLine.Bruto}kg {TicketStockLine.RepackType.ToString()}";
                            break;
                    }
                }
                else if (TicketStockLine != null && TicketLineStatus == null)
                {
                    // Without a status, only the targets remain; None yields an empty string
                    // because its units already appear in UnitsAsString.
                    switch (TicketStockLine.RepackType)
                    {
                        case ApiRepackType.None:
                            returnString = $"";
                            break;

                        case ApiRepackType.Colli:
                            returnString = $"{TicketStockLine.ColliAmount} {TicketStockLine.RepackType.ToString()}";
                            break;

                        case ApiRepackType.Netto:
                            returnString = $"{TicketStockLine.Netto}kg {TicketStockLine.RepackType.ToString()}";
                            break;

                        case ApiRepackType.Bruto:
                            returnString = $"{TicketStockLine.Bruto}kg {TicketStockLine.RepackType.ToString()}";
                            break;
                    }
                }

                return returnString;
            }
        }
    }
}
