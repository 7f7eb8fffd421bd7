/*
 * Reply with the new gold and combined cash, plus copies of only the records this purchase added.
 */
using Server.System;
using System.Collections.Generic;
using Server.SQL;

namespace Server.Service
{
    public class BuyShopItemResp : Resp
    {
        public long gold;
        public long cash;
        public List<DeckUnitInfo> deck_unit;
        public List<Equipment> equipment;
        public List<ConsumableItem> consumableItem;
        public List<EtcItem>        etcItem;
    }
}
