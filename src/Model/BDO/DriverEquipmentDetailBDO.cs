/*
 * Defines one driver equipment record and the EqupStatus codes that its StatusId holds.
 * SaveDriverEquipmentInfo and UpdateDriverEquipmentInfo send these records as a list, and
 * GetDriverEquipmentInfo returns them.
 */
using System;

namespace eGuardScanner.Model.BDO
{
    public class DriverEquipmentDetailBDO
    {
        public int DriverEquId { get; set; }
        public int Driver { get; set; }
        /// <summary>
        /// This is a string here, unlike DispatchBDO's DateTime, so its format is whatever text the
        /// caller supplies.
        /// </summary>
        public string DeliveryDate { get; set; }
        public string Description { get; set; }
        public int RouteID { get; set; }
        public string Vehicle { get; set; }
        public string EquipmentId { get; set; }
        /// <summary>
        /// Holds an EqupStatus value.
        /// </summary>
        public int StatusId { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public string CreatedBy { get; set; }
        public string EquipmentName { get; set; }
        public string ScanCode { get; set; }
        public string Trailer { get; set; }
        public string DriverName { get; set; }


    }

    /// <summary>
    /// Numbering starts at 1, so Retrun is 2 and Damaged is 3; an unset StatusId of 0 matches no
    /// member.
    /// </summary>
    public enum EqupStatus
    {
        Take = 1,
        Retrun,
        Damaged
    }
}
