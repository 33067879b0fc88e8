/*
 * One name and address pair in a UserBDO's ApplicationServiceUrlList.
 */
namespace eGuardScanner.Model.BDO
{
    public class ApplicationServiceUrlBDO
    {
        public string ServiceName { get; set; }
        public string ServiceUrl { get; set; }
    }
}
