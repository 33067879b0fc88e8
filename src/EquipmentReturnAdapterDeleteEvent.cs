/*
 * Event payload naming one equipment id to delete, with a description the constructor always sets
 * to empty.
 */
using System;

namespace eGuardScanner
{
    public class EquipmentReturnAdapterDeleteEvent : EventArgs
    {
        public int EquipmentId { get; set; }

        public string Description { get; set; }/*optional parameter to for purpose of reusuability */

        public EquipmentReturnAdapterDeleteEvent(int equpId)
        {
            EquipmentId = equpId;
            Description = "";
        }
    }
}
