/*
 * Requires a nonempty uuid, a nonzero deck_id and exactly nine deck_unit entries. Zeros inside the
 * array are allowed.
 */
using Server.System;

namespace Server.Service
{
    public class DeckChangeReq : Req
    {
        public string   uuid;
        public long     deck_id;
        public long[]   deck_unit;
        public override bool IsReceivedAllField()
        {
            if (uuid == "" || deck_id == 0 || deck_unit == null || deck_unit.Length != 9)
                return false;
            
            return true;
        }
    }
}
