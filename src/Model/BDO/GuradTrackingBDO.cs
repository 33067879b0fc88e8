/*
 * Sent to and returned by CheckUserExistingSession. The nullable UserId and CheckOutTime stay null
 * when the JSON omits them.
 */
using System;

namespace eGuardScanner.Model.BDO
{
    public class GuradTrackingBDO
    {
        public int GuradTracId { get; set; }
        public int? UserId { get; set; }
        public string LoginId { get; set; }
        public string CheckInComment { get; set; }
        public DateTime? CheckOutTime { get; set; }
        public string Status { get; set; }
    }
}
