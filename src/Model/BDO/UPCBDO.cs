/*
 * Product record; GetUPCList sends one with only UPC set and receives a list back.
 */
namespace eGuardScanner.Model.BDO
{
    public class UPCBDO
    {
        public string UPC { get; set; }
        public string Product { get; set; }
        public string Description { get; set; }
    }
}
