/*
 * Search type and value posted to GetDriverEquipmentInfo.
 */
namespace eGuardScanner.Model.BDO
{
    public class SearchBDO
    {
        public string SearchType { get; set; }
        public string SearchValue { get; set; }
    }
}
