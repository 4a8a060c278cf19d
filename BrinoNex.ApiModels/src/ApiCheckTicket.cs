/*
 * Extends ApiTicket with Loaded and Total counters and a list of ApiCheckPallet entries; Pallets
 * stays null until it is assigned.
 */
using System.Collections.Generic;

namespace BrinoNex.ApiModels
{
    public class ApiCheckTicket : ApiTicket
    {
        public int Loaded { get; set; }
        public int Total { get; set; }
        public List<ApiCheckPallet> Pallets { get; set; }
    }
}
