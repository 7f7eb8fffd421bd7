/*
 * Sets the nine unit slots of one of the user's decks. Every nonzero requested unit must be among
 * the user's units, and the deck must be among the user's decks. The deck is written and saved
 * only when some slot differs, and the deck row is returned either way.
 */
using Server.Manager;
using Server.SQL;
using Server.System;

namespace Server.Service
{
    public class DeckChange : AbstractService
    {
        DeckChangeReq req;

        /// <summary>
        /// Only the deck context holds changes in this service.
        /// </summary>
        void SaveSQL()
        {
            Statics.deckInfoSQL.SaveChanges();
        }

        public override string Process()
        {
            var user = Statics.userSQL.SelectUuid(req.uuid);
            if (user == null) throw new RuntimeException("Not User", Error.nodata);

            var deck_info_list = Statics.deckInfoSQL.SelectUid(user.id);
            // Both lists are filtered by the user id, so the checks below accept only this user's
            // decks and units.
            var deck_unit_list = Statics.deckUnitInfoSQL.SelectUid(user.id);

            //계산1 : [덱에 집어넣지 않을 시]
            for (int i = 0; i < req.deck_unit.Length; i++)
            {
                if (req.deck_unit[i] == 0)
                    continue;
                var unit_id = req.deck_unit[i];
                // Example: a request holding unit 5 that the user does not own throws here, before
                // the deck is looked up or changed.
                if (deck_unit_list.FindIndex(data => data.id == unit_id) == -1)
                    throw new RuntimeException("Not Unit", Error.nodata);
            }


            // Stays -1 when no deck of this user has req.deck_id.
            int my_deck = -1;
            for (int i = 0; i < deck_info_list.Count; i++)
            {
                if(deck_info_list[i].id == req.deck_id) { my_deck = i; break; }
            }

            if (my_deck == -1) throw new RuntimeException("Not Deck", Error.nodata);

            // 요청이 기존과 같은 경우
            if (deck_info_list[my_deck].deck_unit0_id == req.deck_unit[0] &&
                deck_info_list[my_deck].deck_unit1_id == req.deck_unit[1] &&
                deck_info_list[my_deck].deck_unit2_id == req.deck_unit[2] &&
                deck_info_list[my_deck].deck_unit3_id == req.deck_unit[3] &&
                deck_info_list[my_deck].deck_unit4_id == req.deck_unit[4] &&
                deck_info_list[my_deck].deck_unit5_id == req.deck_unit[5] &&
                deck_info_list[my_deck].deck_unit6_id == req.deck_unit[6] &&
                deck_info_list[my_deck].deck_unit7_id == req.deck_unit[7] &&
                deck_info_list[my_deck].deck_unit8_id == req.deck_unit[8])
            {
                // There is no Update or SaveChanges on this path, so nothing is written.
                return makeResp(deck_info_list[my_deck]);
            }
            else
            {

                // Indexes 0 to 8 rely on DeckChangeReq.IsReceivedAllField demanding exactly nine
                // entries. A 0 is stored as an empty slot.
                deck_info_list[my_deck].deck_unit0_id = req.deck_unit[0];
                deck_info_list[my_deck].deck_unit1_id = req.deck_unit[1];
                deck_info_list[my_deck].deck_unit2_id = req.deck_unit[2];
                deck_info_list[my_deck].deck_unit3_id = req.deck_unit[3];
                deck_info_list[my_deck].deck_unit4_id = req.deck_unit[4];
                deck_info_list[my_deck].deck_unit5_id = req.deck_unit[5];
                deck_info_list[my_deck].deck_unit6_id = req.deck_unit[6];
                deck_info_list[my_deck].deck_unit7_id = req.deck_unit[7];
                deck_info_list[my_deck].deck_unit8_id = req.deck_unit[8];

                // Marks the deck as modified; SaveSQL then writes it.
                Statics.deckInfoSQL.Update(deck_info_list[my_deck]);

                SaveSQL();
            }
            

            return makeResp(deck_info_list[my_deck]);
        }

        public override Protocol ProtocolValue() => Protocol.DeckChange;

        public override Req Request(string json)
        {
            req = Newtonsoft.Json.JsonConvert.DeserializeObject<DeckChangeReq>(json);
            return req;
        }

        private string makeResp(DeckInfo changeDeck)
        {
            DeckChangeResp resp = new DeckChangeResp();
            resp.status = 200;
            resp.deck_info = changeDeck;

            return resp.ToJson();
        }

    }
}
