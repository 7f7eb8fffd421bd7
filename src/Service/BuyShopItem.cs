using Server.Manager;
using Server.SQL;
using Server.System;

namespace Server.Service
{
    public class BuyShopItem : AbstractService
    {
        BuyShopItemReq req;

        void SaveSQL(ItemManager item)
        {
            Statics.userSQL.SaveChanges();
            item.box.SaveSQL();
        }

        public override string Process()
        {
            var user = Statics.userSQL.SelectUuid(req.uuid);
            var shopItem = Statics.shopItemExcel.getShopItemData(req.shopItemIndex);


            switch (shopItem.buy_type)
            {
                case eBuyType.gold:
                    if (user.gold < shopItem.buy)
                    { throw new RuntimeException("Not gold", Error.nogold); }
                    user.gold -= shopItem.buy;
                    break;

                case eBuyType.cash:
                    if (!user.buyCash(shopItem.buy))
                    { throw new RuntimeException("Not cash", Error.nogold); }
                    break;

                case eBuyType.money:
                    break;

                default:
                    throw new RuntimeException("Not case", Error.nodata);
            }

            var itemManager = new ItemManager(user);
            itemManager.addReward(shopItem.reward);

            SaveSQL(itemManager);

            return makeResp(user, itemManager);
        }


        public override Protocol ProtocolValue() => Protocol.BuyShopItem;


        public override Req Requst(string json)
        {
            req = Newtonsoft.Json.JsonConvert.DeserializeObject<BuyShopItemReq>(json);
            return req;
        }


        private string makeResp(User user, ItemManager itemManager)
        {
            BuyShopItemResp resp = new BuyShopItemResp();
            resp.status = 200;
            resp.gold = user.gold;
            resp.cash = user.free_cash + user.pay_cash;
            resp.deck_unit = itemManager.box.addDeckUnitInfo;
            resp.equipment = itemManager.box.addEquipment;
            resp.consumableItem = itemManager.box.addConsumableItem;
            resp.etcItem = itemManager.box.addEtcItem;

            return resp.ToJson();
        }


    }
}
