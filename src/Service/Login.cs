/*
 * Logs a user in by uuid or by mail, and creates the account on a first mail login. An empty uuid
 * selects the mail lookup, and an unknown uuid throws. An unknown mail leads to a new user with
 * nine starter units and one deck built from them. The reply bundles the user, all dynamic data
 * rows, the decks and the inventory read through an ItemManager.
 */
using Newtonsoft.Json;
using Server.Manager;
using Server.SQL;
using Server.System;
using System;
using System.Collections.Generic;
using System.Linq;
using Server.Git;

namespace Server.Service
{
    public class Login : AbstractService
    {
        LoginReq req;

        public override string Process()
        {
            User user;
            // Read on every login and sent back in full.
            var dynamic_data_list = Statics.dynamicDataSQL.Select();
                List<DeckInfo> deckInfo = null;
                ItemManager itemManager = null;

            // Only the empty string selects the mail path; any other value is looked up as a uuid.
            if (req.uuid == "")
            {
                user = Statics.userSQL.SelectMail(req.mail);
                if (user != null)
                {
                    deckInfo = Statics.deckInfoSQL.SelectUid(user.id);
                    itemManager = new ItemManager(user);
                }


            }
            else
            {
                user = Statics.userSQL.SelectUuid(req.uuid);
                if (user == null)
                {
                    
                    // An unknown uuid never creates an account.
                    throw new RuntimeException("Not User", Error.nodata);
                }
                deckInfo = Statics.deckInfoSQL.SelectUid(user.id);
                itemManager = new ItemManager(user);

            }
            

            if (user == null)
            {
                // With no mail there is nothing to create the account from.
                if (req.mail == "")
                {
                    throw new RuntimeException("Not User", Error.nodata);
                }

                user = new User();
                user.mail = req.mail;
                user.uuid = Guid.NewGuid().ToString();
                // NicknameChange makes the first rename away from this default nickname free.
                user.nickname = Statics.dynamicDataSQL.SelectName("defaultNick").value;
                // Insert saves at once, so user.id is set before the starter units and the deck
                // use it.
                Statics.userSQL.Insert(user);
                itemManager = new ItemManager(user);

                //기본 지급 유닛
                itemManager.addUnit(100001);
                itemManager.addUnit(100002);
                itemManager.addUnit(100003);
                itemManager.addUnit(100004);
                itemManager.addUnit(100005);
                itemManager.addUnit(100006);
                itemManager.addUnit(100007);
                itemManager.addUnit(100008);
                itemManager.addUnit(100009);

                // Saving the units gives them database ids, which the deck below reads back from
                // box.deckUnitInfo. The nine addUnit calls fill indexes 0 to 8.
                itemManager.box.SaveSQL();

                DeckInfo deck_info = new DeckInfo();
                deck_info.user_id = user.id;
                deck_info.deck_type = 1;
                deck_info.deck_unit0_id = itemManager.box.deckUnitInfo[0].id;
                deck_info.deck_unit1_id = itemManager.box.deckUnitInfo[1].id;
                deck_info.deck_unit2_id = itemManager.box.deckUnitInfo[2].id;
                deck_info.deck_unit3_id = itemManager.box.deckUnitInfo[3].id;
                deck_info.deck_unit4_id = itemManager.box.deckUnitInfo[4].id;
                deck_info.deck_unit5_id = itemManager.box.deckUnitInfo[5].id;
                deck_info.deck_unit6_id = itemManager.box.deckUnitInfo[6].id;
                deck_info.deck_unit7_id = itemManager.box.deckUnitInfo[7].id;
                deck_info.deck_unit8_id = itemManager.box.deckUnitInfo[8].id;

                Statics.deckInfoSQL.Insert(deck_info);
                // The new account has just this one deck.
                deckInfo = new List<DeckInfo> { deck_info };
            }


            return makeResp(user, dynamic_data_list, deckInfo, itemManager);
        }

        public override Protocol ProtocolValue() => Protocol.Login;

        public override Req Request(string json)
        {
            req = JsonConvert.DeserializeObject<LoginReq>(json);
            return req;
        }

        private string makeResp(User user, List<SQL.DynamicData> dynamic_data, List<DeckInfo> deck_info, ItemManager itemManager)
        {
            LoginResp resp = new LoginResp();
            resp.nickname = user.nickname;
            resp.uuid = user.uuid;
            // The unsigned reply fields take the balances as cast, and cash is free and paid cash
            // combined.
            resp.gold = (ulong)user.gold;
            resp.cash = (ulong)(user.free_cash + user.pay_cash);
            resp.dynamic_data = dynamic_data;
            resp.deck_unit = itemManager.box.deckUnitInfo;
            resp.deck_info = deck_info;
            resp.equipment = itemManager.box.equipment;
            resp.consumableItem = itemManager.box.consumableItem;
            resp.etcItem = itemManager.box.etcItem;
            resp.status = 200;
                

            return resp.ToJson();
        }
    }
}
