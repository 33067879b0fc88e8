/*
 * One equipment item as GetScannedEquipmentInfo returns it for a scanned code, with status text,
 * timestamps and an active flag.
 */
using System;

namespace eGuardScanner.Model.BDO
{
    public class EquipmentBDO
    {
        public string EquipmentName { get; set; }
        public string ScanCode { get; set; }
        public string Status { get; set; }
        public int LoadEquipmentId { get; set; }
        public DateTime CreateDateTime { get; set; }
        public DateTime UpdateDateTime { get; set; }
        public bool isActive { get; set; }
    }
}
