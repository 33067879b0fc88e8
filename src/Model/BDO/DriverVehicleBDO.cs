/*
 * Driver, vehicle and load fields sent to GetDriverVehicleInfo and UpdateDriverRetrunInfo;
 * GetDriverVehicleInfo also returns one.
 */
namespace eGuardScanner.Model.BDO
{
    public class DriverVehicleBDO
    {
        public string Driver { get; set; }
        public string Invoice { get; set; }
        public string Trailer { get; set; }
        public string Vehicle { get; set; }
        public string CaseLabel { get; set; }

        public string VSM { get; set; }
        public string DriverName { get; set; }
    }
}
