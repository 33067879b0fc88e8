/*
 * Credentials and device details that AuthenticateUser serializes as the login request body. Every
 * property, including both password fields, is sent as a JSON key under its own name.
 */
namespace eGuardScanner.Model.BDO
{
    public class LoginBDO
    {
        public string LoginId { get; set; }
        public string Password { get; set; }
        public string AppVersion { get; set; }
        public string ApplicationCode { get; set; }
        public string IMEINumber { get; set; }
        public bool IsAdmin { get; set; }
        public int ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public bool IsUserStoreRequired { get; set; }
        public string Password2 { get; set; }
    }
}
