/*
 * Process-wide static state: UserSession holds the signed-in user, device and token, and
 * DriverInfo holds the current driver's scanned identifiers and validation flags. RestService
 * reads UserSession.AuthenticationToken and LoginId into request headers at call time, and
 * Utility's logger reads UserID, so these must be set before those calls. Nothing here resets
 * them.
 */
namespace eGuardScanner.Model.BDO
{
    public static class UserSession
    {
        public static string UserName { get; set; }
        public static string LoginId { get; set; }
        public static int UserID { get; set; }
        public static double Longitude { get; set; }
        public static double Latitude { get; set; }
        public static string Address { get; set; }
        public static string Status { get; set; }
        public static string DeviceIMEINumber { get; set; }
        public static string DeviceId { get; set; }
        public static bool IsPoolingThreadRunning { get; set; }
        public static string AuthenticationToken { get; set; }
    }

    public static class DriverInfo
    {
        public static string DriverId { get; set; }
        public static string VSM { get; set; }
        public static string Trailer { get; set; }
        public static string Tractor { get; set; }
        public static string Caselabel { get; set; }
        public static string Invoice { get; set; }
        public static bool IsValidated { get; set; }
        public static bool IsProccessed { get; set; }
    }

}
