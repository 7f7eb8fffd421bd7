/*
 * Handles a shop purchase. It finds the user by uuid, looks up the shop row, charges the matching
 * currency and grants the reward through a new ItemManager. It then builds the reply and saves the
 * user and the items. Request must be called before Process, because Process reads the req that
 * Request stores.
 */
using Server.Manager;
using Server.SQL;
using Server.System;

namespace Server.Service
{
    public class BuyShopItem : AbstractService
    {
        BuyShopItemReq req;

        /// <summary>
        /// Saves the user's changed balances through the user context first, then the box's queued
        /// items.
        /// </summary>
        void SaveSQL(ItemManager itemManager)
        {
            Statics.userSQL.SaveChanges();
            itemManager.box.SaveSQL();
        }

        public override string Process()
        {
            var user = Statics.userSQL.SelectUuid(req.uuid);
            if (user == null) throw new RuntimeException("Not User", Error.nodata);
            // An unknown index throws here, before any currency is touched.
            var shopItem = Statics.shopItemExcel.getShopItemData(req.shopItemIndex);


            switch (shopItem.buy_type)
            {
                case eBuyType.gold:
                    // Example: gold 500 and price 800 throws with nothing charged, while gold 800
                    // is left at 0.
                    if (user.gold < shopItem.buy)
                    { throw new RuntimeException("Not gold", Error.nogold); }
                    user.gold -= shopItem.buy;
                    break;

                case eBuyType.cash:
                    // buyCash leaves both balances unchanged when it fails.
                    if (!user.buyCash(shopItem.buy))
                    { throw new RuntimeException("Not cash", Error.nogold); }
                    break;

                case eBuyType.money:
                    break;

                default:
                    throw new RuntimeException("Not case", Error.nodata);
            }

            // Works on the same User object, so currency rewards are added to the balances just
            // charged and are saved with them.
            var itemManager = new ItemManager(user);
            itemManager.addReward(shopItem.reward);

            // SaveSQL 이 추가 목록을 비우므로 응답은 그 전에 목록을 복사해 둔다 (저장 후 DB 가 준 id 를 갖는다)
            BuyShopItemResp resp = makeResp(user, itemManager);
            SaveSQL(itemManager);

            return resp.ToJson();
        }


        public override Protocol ProtocolValue() => Protocol.BuyShopItem;


        public override Req Request(string json)
        {
            req = Newtonsoft.Json.JsonConvert.DeserializeObject<BuyShopItemReq>(json);
            return req;
        }


        private BuyShopItemResp makeResp(User user, ItemManager itemManager)
        {
            BuyShopItemResp resp = new BuyShopItemResp();
            resp.status = 200;
            resp.gold = user.gold;
            resp.cash = user.free_cash + user.pay_cash;
            resp.deck_unit = new List<DeckUnitInfo>(itemManager.box.addDeckUnitInfo);
            resp.equipment = new List<Equipment>(itemManager.box.addEquipment);
            resp.consumableItem = new List<ConsumableItem>(itemManager.box.addConsumableItem);
            resp.etcItem = new List<EtcItem>(itemManager.box.addEtcItem);

            return resp;
        }


    }
}
