/*
 * Grants rewards and units to one user. addReward looks up a reward row by id. Depending on its
 * item type, it either raises a currency field on the User object or queues new item records into
 * the ItemBox built for that user. addUnit queues a single unit directly. Nothing here saves, so
 * callers such as BuyShopItem and Login call box.SaveSQL and save the user afterwards.
 */
using Server.Service;
using Server.SQL;
using Server.System;
using System;

namespace Server.Manager
{
    public class ItemManager
    {
        /// <summary>
        /// The user whose id is stamped on every record created here and whose balances addReward
        /// changes.
        /// </summary>
        User user;
        /// <summary>
        /// Public so that services can read its item lists and save it.
        /// </summary>
        public ItemBox box;

        public ItemManager(User user)
        {
            this.user = user;
            box = new ItemBox(user);
        }


        /// <summary>
        /// A reward id of 0 means no reward and returns before any lookup. An id missing from the
        /// reward table makes the dictionary lookup throw KeyNotFoundException.
        /// </summary>
        public void addReward(long reward)
        {
            if (reward == 0)
                return;

            var rewardData = Statics.rewardExcel.getRewardData(reward);

            switch (rewardData.reward_item_type)
            {

                case eRewardItemType.gold: //goldType
                    user.gold += rewardData.return_count;

                    break;

                case eRewardItemType.freecash: //무료재화type
                    user.free_cash += rewardData.return_count;

                    break;

                case eRewardItemType.paycash: //유료재화type
                    user.pay_cash += rewardData.return_count;

                    break;

                case eRewardItemType.character: //캐릭터type
                    // One record per unit: a return_count of 3 queues three separate units with
                    // the same data id.
                    for(int i = 0; i < rewardData.return_count; i++)
                    {
                        DeckUnitInfo deckUnitInfo = new DeckUnitInfo();
                        deckUnitInfo.user_id = user.id;
                        deckUnitInfo.unit_data_id = rewardData.return_item;
                        this.box.Add(deckUnitInfo);
                    }   

                    break;

                case eRewardItemType.equipment: //장비type
                    // A single Random serves the whole loop, and Next(5) gives each piece a
                    // rand_stats value from 0 to 4. An equip_unit of 0 marks the piece as worn by
                    // no unit.
                    var rnd = new Random();
                    for(int i = 0; i < rewardData.return_count; i++)
                    {
                        Equipment equipment = new Equipment();
                        equipment.user_id = user.id;
                        equipment.equip_unit = 0;
                        equipment.rand_stats = rnd.Next(5);
                        equipment.equipment_data_id = rewardData.return_item;
                        this.box.Add(equipment);
                    }
                    break;

                case eRewardItemType.consumable: //소모품type
                    SQL.ConsumableItem consumableItem = new ConsumableItem();
                    consumableItem.user_id = user.id;
                    consumableItem.consumable_item_data_id = rewardData.return_item;
                    // Stackable: one record carries the whole return_count instead of one record
                    // per item.
                    consumableItem.count = rewardData.return_count;
                    this.box.Add(consumableItem);
                    break;

                case eRewardItemType.etc: //기타type
                    EtcItem etcItem = new EtcItem();
                    etcItem.user_id = user.id;
                    etcItem.etc_item_data_id = rewardData.return_item;
                    etcItem.count = rewardData.return_count;
                    this.box.Add(etcItem);
                    break;

                default:
                    throw new RuntimeException("Not case", Error.nodata);

            }

        }

        public void addUnit(long unitDataId)
        {
            DeckUnitInfo deckUnitInfo = new DeckUnitInfo();
            deckUnitInfo.user_id = user.id;
            deckUnitInfo.unit_data_id = unitDataId;
            this.box.Add(deckUnitInfo);
        }

        private static readonly NLog.ILogger logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
