/*
 * Holds an ApiUnitMovement together with a location name and a success flag; its auto-properties
 * raise no PropertyChanged when they change.
 */
using BrinoNex.ApiModels;
using System.ComponentModel;

namespace BrinoNex.Mobile.ViewModels
{
    public class UnitMovementViewModel : INotifyPropertyChanged
    {
        public ApiUnitMovement UnitMovement { get; set; }

        public string LocationName { get; set; }

        public bool Success { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
