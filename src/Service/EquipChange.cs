/*
 * Puts an equipment item on a unit or takes it off, keeping both links in step: the unit's slot
 * field for the item's part and the item's equip_unit. Both records are loaded by user id, so only
 * the user's own item and unit qualify. Equipping first clears the item from any other unit and
 * frees whatever sits in the target slot, while unequipping needs the item to be on this unit.
 * Each change is only marked with Update, and makeResp saves both contexts before building the
 * reply.
 */
using Server.Manager;
using Server.SQL;
using Server.System;

namespace Server.Service
{
    public class EquipChange : AbstractService
    {
        EquipChangeReq req;

        /// <summary>
        /// Items and units live in two contexts, so each must save its own marked changes.
        /// </summary>
        void SaveSQL()
        {
            Statics.equipmentSQL.SaveChanges();
            Statics.deckUnitInfoSQL.SaveChanges();
        }

        public override string Process()
        {
            var user = Statics.userSQL.SelectUuid(req.uuid);
            if (user == null) throw new RuntimeException("Not User", Error.nodata);

            var item = Statics.equipmentSQL.SelectItem(user.id, req.equipment_id);
            var unit = Statics.deckUnitInfoSQL.SelectItem(user.id, req.unit_id);
            // Stays null unless an item is pushed out of the target slot; it becomes
            // change_equipment in the reply.
            Equipment unEquip = null;

            if (item == null || unit == null)
            {
                // Thrown before anything is changed.
                throw new RuntimeException("Not Data", Error.nodata);
            }


            // The part in the item's data row picks the slot, with 0 to 5 mapping to equip0_id to
            // equip5_id.
            var equipmentData = Statics.equipmentExcel.getEquipmentData(item.equipment_data_id);

            if (req.is_equipment)
            {
                // 다른 유닛이 장착 중인 장비면 그 유닛의 슬롯을 먼저 비운다
                if (item.equip_unit != 0 && item.equip_unit != unit.id)
                {
                    // All six slots of the previous unit are compared, so whichever one holds the
                    // item is cleared. Example: item 42 worn by unit 7 in equip2_id leaves unit 7
                    // with equip2_id 0.
                    var before = Statics.deckUnitInfoSQL.SelectItem(user.id, item.equip_unit);
                    if (before.equip0_id == item.id) before.equip0_id = 0;
                    if (before.equip1_id == item.id) before.equip1_id = 0;
                    if (before.equip2_id == item.id) before.equip2_id = 0;
                    if (before.equip3_id == item.id) before.equip3_id = 0;
                    if (before.equip4_id == item.id) before.equip4_id = 0;
                    if (before.equip5_id == item.id) before.equip5_id = 0;
                    Statics.deckUnitInfoSQL.Update(before);
                }
                switch(equipmentData.part)
                {
                    case 0:
                        // Example: with part 0 and unit.equip0_id 17, item 17 gets equip_unit 0
                        // and is reported as displaced, then the slot takes the new item. The
                        // other five cases repeat this for their own slot.
                        if (unit.equip0_id != 0)
                        {
                            unEquip = Statics.equipmentSQL.SelectItem(user.id, unit.equip0_id);
                            unEquip.equip_unit = 0;
                            Statics.equipmentSQL.Update(unEquip);
                        }
                        unit.equip0_id = item.id;
                        break;
                    case 1:
                        if (unit.equip1_id != 0)
                        {
                            unEquip = Statics.equipmentSQL.SelectItem(user.id, unit.equip1_id);
                            unEquip.equip_unit = 0;
                            Statics.equipmentSQL.Update(unEquip);
                        }
                        unit.equip1_id = item.id;
                        break;
                    case 2:
                        if (unit.equip2_id != 0)
                        {
                            unEquip = Statics.equipmentSQL.SelectItem(user.id, unit.equip2_id);
                            unEquip.equip_unit = 0;
                            Statics.equipmentSQL.Update(unEquip);
                        }
                        unit.equip2_id = item.id;
                        break;
                    case 3:
                        if (unit.equip3_id != 0)
                        {
                            unEquip = Statics.equipmentSQL.SelectItem(user.id, unit.equip3_id);
                            unEquip.equip_unit = 0;
                            Statics.equipmentSQL.Update(unEquip);
                        }
                        unit.equip3_id = item.id;
                        break;
                    case 4:
                        if (unit.equip4_id != 0)
                        {
                            unEquip = Statics.equipmentSQL.SelectItem(user.id, unit.equip4_id);
                            unEquip.equip_unit = 0;
                            Statics.equipmentSQL.Update(unEquip);
                        }
                        unit.equip4_id = item.id;
                        break;
                    case 5:
                        if (unit.equip5_id != 0)
                        {
                            unEquip = Statics.equipmentSQL.SelectItem(user.id, unit.equip5_id);
                            unEquip.equip_unit = 0;
                            Statics.equipmentSQL.Update(unEquip);
                        }
                        unit.equip5_id = item.id;
                        break;

                }
                
                // Runs after the switch, so re-equipping an item already in this slot still ends
                // with it on the unit.
                item.equip_unit = unit.id;
            }
            else
            {
                // 이 유닛에 장착되지 않은 장비는 해제할 수 없다
                if (item.equip_unit != unit.id) throw new RuntimeException("Not Equip", Error.nodata);
                item.equip_unit = 0;
                // The slot is chosen by part rather than by searching for the item's id.
                switch (equipmentData.part)
                {
                    case 0:
                        unit.equip0_id = 0;
                        break;
                    case 1:
                        unit.equip1_id = 0;
                        break;
                    case 2:
                        unit.equip2_id = 0;
                        break;
                    case 3:
                        unit.equip3_id = 0;
                        break;
                    case 4:
                        unit.equip4_id = 0;
                        break;
                    case 5:
                        unit.equip5_id = 0;
                        break;

                }
            }

            // Both records are only marked here; makeResp saves them.
            Statics.equipmentSQL.Update(item);
            Statics.deckUnitInfoSQL.Update(unit);
            

            return makeResp(item, unit, unEquip);
        }

        public override Protocol ProtocolValue() => Protocol.EquipChange;

        public override Req Request(string json)
        {
            req = Newtonsoft.Json.JsonConvert.DeserializeObject<EquipChangeReq>(json);
            return req;
        }

        private string makeResp(Equipment equipment, DeckUnitInfo deck_unit_info, Equipment change_equipment)
        {
            // Saving comes first, so a reply is built only once both contexts have saved; a failed
            // save throws instead.
            SaveSQL();

            EquipChangeResp resp = new EquipChangeResp();
            resp.status = 200;
            resp.equipment = equipment;
            resp.deck_unit_info = deck_unit_info;
            resp.change_equipment = change_equipment;

            return resp.ToJson();
        }

    }
}
