/*
 * change_equipment is the item pushed out of the slot, or null.
 */
using Server.System;
using Server.SQL;

namespace Server.Service
{
    public class EquipChangeResp : Resp
    {
        public Equipment    equipment;
        public Equipment    change_equipment;
        public DeckUnitInfo deck_unit_info;
    }
}
