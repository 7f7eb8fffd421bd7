/*
 * Requires a nonempty uuid and nonzero ids. is_equipment defaults to false when absent, so a
 * missing flag means unequip.
 */
using Server.System;

namespace Server.Service
{
    public class EquipChangeReq : Req
    {
        public string uuid;
        public long unit_id;
        public long equipment_id;
        public bool is_equipment;
        public override bool IsReceivedAllField()
        {
            if (uuid == "" || unit_id == 0 || equipment_id == 0)
                return false;
            
            return true;
        }
    }
}
