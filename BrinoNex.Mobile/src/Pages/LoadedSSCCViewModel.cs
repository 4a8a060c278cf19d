/*
 * Holds an SSCC and its colli count, combining them into one text for display.
 */
using Xamarin.Forms;

namespace BrinoNex.Mobile.Pages
{
    public class LoadedSSCCViewModel
    {
        public string SSCC { get; set; }

        public decimal Colli { get; set; }

        public string Display
        {
            get
            {
                // Colli uses the current culture's format, so 2.5 may appear as 2,5.
                return string.Format("{0} met {1} Colli", SSCC, Colli);
            }
        }
    }
}
