/*
 * User profile that AuthenticateUser stores in RestService.UserBdo, including the authentication
 * token and the user's list of service addresses.
 */
using System.Collections.Generic;

namespace eGuardScanner.Model.BDO
{
    public class UserBDO
    {
        public string LoginId { get; set; }
        public int UserID { get; set; }
        public string UserFirstName { get; set; }
        public string UserLastName { get; set; }
        public string UserMiddleName { get; set; }
        public string UserPhone { get; set; }
        public string UserEmail { get; set; }
        public string Status { get; set; }
        public string AuthenticationToken { get; set; }
        public string Password { get; set; }
        public string ApplicationRoleName { get; set; }
        /// <summary>
        /// Json.NET leaves this null when the reply omits it, so check it before iterating.
        /// </summary>
        public List<ApplicationServiceUrlBDO> ApplicationServiceUrlList { get; set; }
    }
}
