/*
 * Fails on an empty uuid or on a shopItemIndex of 0, which is its default when the field is absent
 * from the JSON.
 */
using Server.System;

namespace Server.Service
{
    public class BuyShopItemReq : Req
    {
        public string uuid;
        public long   shopItemIndex;
        public override bool IsReceivedAllField()
        {
            if (uuid == "" || shopItemIndex == 0)
                return false;

            return true;
        }
    }
}
