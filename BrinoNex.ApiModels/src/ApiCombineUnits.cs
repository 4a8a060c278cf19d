/*
 * Request shape naming a lead SSCC, further SSCC numbers and a printer id; SSCCNumbers stays null
 * unless it is set.
 */
using System.Collections.Generic;

namespace BrinoNex.ApiModels
{
    public class ApiCombineUnits
    {
        public string LeadSSCC { get; set; }
        public List<string> SSCCNumbers { get; set; }
        public int Printer_Id { get; set; }
    }
}
