/*
 * Data for one dispatch scan that RestService.SaveDispatchInformation posts as JSON. Json.NET uses
 * property names such as caseLabel and Caselables as the JSON keys unchanged, so renaming one
 * changes what the server receives.
 */
using System;

namespace eGuardScanner.Model.BDO
{
    public class DispatchBDO
    {
        public string Invoice { get; set; }
        public string Vehicle { get; set; }
        public string caseLabel { get; set; }
        public string Driver { get; set; }
        public string Customer { get; set; }
        public string Trailer { get; set; }
        public string ScanID { get; set; }
        public string ScanType { get; set; }
        public int UserId { get; set; }
        public DateTime DeliveryDate { get; set; }
        public string Caselables { get; set; }

        public string VSM { get; set; }
    }
}
