/*
 * Error record that SaveEventLog posts; Utility's logger fills all four fields.
 */
using System;

namespace eGuardScanner.Model.BDO
{
    public class ErrorLogBDO
    {
        public string UserID { get; set; }
        public string AppName { get; set; }
        public string ErrDescription { get; set; }
        public DateTime ErrDateTime { get; set; }
    }
}
