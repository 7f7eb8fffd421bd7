/*
 * Everything the client receives at login: identity, gold and combined cash as unsigned values,
 * every dynamic data row, and all deck and inventory lists.
 */
using Server.System;
using System.Collections.Generic;
using Server.SQL;

namespace Server.Service
{
    public class LoginResp : Resp
    {
        public string uuid;
        public string nickname;
        public ulong gold;
        public ulong cash;
        public List<SQL.DynamicData> dynamic_data;
        public List<DeckUnitInfo> deck_unit;
        public List<DeckInfo> deck_info;
        public List<Equipment> equipment;
        public List<ConsumableItem> consumableItem;
        public List<EtcItem> etcItem;
    }
}
