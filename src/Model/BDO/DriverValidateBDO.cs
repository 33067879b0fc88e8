/*
 * Reply of SaveDispatchInformation: one flag per dispatch field, plus processed and saved flags
 * and a tracker ID.
 */
namespace eGuardScanner.Model.BDO
{
    public class DriverValidateBDO
    {
        public bool Driver { get; set; }
        public bool Trailer { get; set; }
        public bool Vehicle { get; set; }
        public bool CaseLabel { get; set; }
        public bool IsProccessed { get; set; }
        public int GuradTrackerID { get; set; }
        public bool IsSaved { get; set; }

        public bool VSM { get; set; }
    }
}
