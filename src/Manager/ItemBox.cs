/*
 * Keeps one user's owned units, equipment, consumables and misc items in memory and records what
 * must be written back. Each Add overload changes the owned list and queues the change in the
 * matching public add list. SaveSQL later saves the user row, writes each non-empty queue and
 * clears it. Units are refused when their unit_data_id is already owned, equipment is always
 * appended, and consumables and misc items merge into an existing row by data id.
 */
using Server.SQL;
using Server.System;

namespace Server.Manager
{
    public class ItemBox
    {
        private List<DeckUnitInfo> _deckUnitInfo;
        public List<DeckUnitInfo> deckUnitInfo
        {
            get { return _deckUnitInfo; }
        }


        /// <summary>
        /// Units added since the last SaveSQL, which passes them to Insert and then empties the
        /// list.
        /// </summary>
        public List<DeckUnitInfo> addDeckUnitInfo;


        private List<Equipment> _equipment;

        public List<Equipment> equipment
        {
            get { return _equipment; }
        }

        /// <summary>
        /// Equipment added since the last SaveSQL, which passes it to Insert and then empties the
        /// list.
        /// </summary>
        public List<Equipment> addEquipment;



        private List<ConsumableItem> _consumableItem;

        public List<ConsumableItem> consumableItem
        {
            get { return _consumableItem; }
        }


        /// <summary>
        /// Consumables created, or whose count changed, since the last SaveSQL, with one entry per
        /// data id. Each entry is the same object as in the owned list, so a count raised after
        /// queuing is the value that gets saved.
        /// </summary>
        public List<ConsumableItem> addConsumableItem;



        private List<EtcItem> _etcItem;

        public List<EtcItem> etcItem
        {
            get { return _etcItem; }
        }

        /// <summary>
        /// Misc items created, or whose count changed, since the last SaveSQL, with one entry per
        /// etc_item_data_id and shared with the owned list.
        /// </summary>
        public List<EtcItem> addEtcItem;

        /// <summary>
        /// The owner whose id selected the rows in the constructor. SaveSQL writes this user first.
        /// </summary>
        private SQL.User user;

        /// <summary>
        /// Units, equipment, consumables and misc items are loaded from the database here. The four
        /// pending lists always start empty.
        /// </summary>
        public ItemBox(SQL.User user) {
            this.user = user;
            _deckUnitInfo = Statics.deckUnitInfoSQL.SelectUid(user.id);
            _equipment = Statics.equipmentSQL.SelectUid(user.id);
            _consumableItem = Statics.consumableItemSQL.SelectUid(user.id);
            _etcItem = Statics.etcItemSQL.SelectUid(user.id);
            addDeckUnitInfo = new List<DeckUnitInfo>();
            addEquipment = new List<Equipment>();
            addConsumableItem = new List<ConsumableItem>();
            addEtcItem = new List<EtcItem>();
        }

        /// <summary>
        /// The user row is updated and saved on every call, even when all queues are empty. Each
        /// queue is cleared only after its SaveChanges returns, so if a save throws, that queue and
        /// the ones after it keep their entries.
        /// </summary>
        public void SaveSQL() {
            Statics.userSQL.Update(user);
            Statics.userSQL.SaveChanges();
            if (addDeckUnitInfo.Count != 0)
            {
                Statics.deckUnitInfoSQL.Insert(addDeckUnitInfo);
                Statics.deckUnitInfoSQL.SaveChanges();
                addDeckUnitInfo.Clear();
            }
            if (addEquipment.Count != 0)
            {
                Statics.equipmentSQL.Insert(addEquipment);
                Statics.equipmentSQL.SaveChanges();
                addEquipment.Clear();
            }
            if (addConsumableItem.Count != 0)
            {
                // 새 행은 추가되고, 이미 보유한 행은 수량이 갱신된다
                Statics.consumableItemSQL.table.UpdateRange(addConsumableItem);
                Statics.consumableItemSQL.SaveChanges();
                addConsumableItem.Clear();
            }
            if (addEtcItem.Count != 0)
            {
                // 새 행은 추가되고, 이미 보유한 행은 수량이 갱신된다
                Statics.etcItemSQL.table.UpdateRange(addEtcItem);
                Statics.etcItemSQL.SaveChanges();
                addEtcItem.Clear();
            }
        }

        /// <summary>
        /// Returns false and changes nothing when a unit with the same unit_data_id is already
        /// owned.
        /// </summary>
        public bool Add(DeckUnitInfo item) {
            if (_deckUnitInfo.FindIndex(n => n.unit_data_id == item.unit_data_id) != -1) return false;
            _deckUnitInfo.Add(item);
            addDeckUnitInfo.Add(item);
            return true;
        }
        /// <summary>
        /// Every item is checked against the owned units before any is added, so a single
        /// already-owned unit_data_id rejects the whole list.
        /// </summary>
        public bool Add(List<DeckUnitInfo> items) {
            foreach (var item in items) {
                if (_deckUnitInfo.FindIndex(n => n.unit_data_id == item.unit_data_id) != -1) return false;
            }
            _deckUnitInfo.AddRange(items);
            addDeckUnitInfo.AddRange(items);
            return true;
        }

        /// <summary>
        /// Equipment does not stack. Each call appends a separate entry, even for identical
        /// equipment.
        /// </summary>
        public bool Add(Equipment item) {
            _equipment.Add(item);
            addEquipment.Add(item);
            return true;
        }
        public bool Add(List<Equipment> items) {
            _equipment.AddRange(items);
            addEquipment.AddRange(items);
            return true;
        }

        /// <summary>
        /// Consumables stack by data id. If the id is already held, its count grows. For example,
        /// holding 3 and adding 2 gives 5. The pending list holds that same row once, so SaveSQL
        /// inserts a new row or stores the raised count, and the call always returns true.
        /// </summary>
        public bool Add(ConsumableItem item) {
            var index = _consumableItem.FindIndex(n => n.consumable_item_data_id == item.consumable_item_data_id);
            var indexAdd = addConsumableItem.FindIndex(n => n.consumable_item_data_id == item.consumable_item_data_id);
            if (index == -1) {
                _consumableItem.Add(item);
            }
            else {
                _consumableItem[index].count += item.count;
            }
            if (indexAdd == -1) {
                addConsumableItem.Add(index == -1 ? item : _consumableItem[index]);
            }
            return true;
        }
        /// <summary>
        /// Merges each item in order with the single-item rule. For example, for an id not yet
        /// held, counts 2 and 3 in one list give one owned row of 5, queued once. That row is the
        /// first item object, whose count is raised in place.
        /// </summary>
        public bool Add(List<ConsumableItem> items) {
            foreach (var item in items) {
                var index = _consumableItem.FindIndex(n => n.consumable_item_data_id == item.consumable_item_data_id);
                var indexAdd = addConsumableItem.FindIndex(n => n.consumable_item_data_id == item.consumable_item_data_id);
                if (index == -1) {
                    _consumableItem.Add(item);
                }
                else {
                    _consumableItem[index].count += item.count;
                }
                if (indexAdd == -1) {
                    addConsumableItem.Add(index == -1 ? item : _consumableItem[index]);
                }
            }
            return true;
        }

        /// <summary>
        /// Misc items stack by etc_item_data_id, using the same merge as consumables, with the held
        /// row queued once in the pending list.
        /// </summary>
        public bool Add(EtcItem item) {
            var index = _etcItem.FindIndex(n => n.etc_item_data_id == item.etc_item_data_id);
            var indexAdd = addEtcItem.FindIndex(n => n.etc_item_data_id == item.etc_item_data_id);
            if (index == -1) {
                _etcItem.Add(item);
            }
            else {
                _etcItem[index].count += item.count;
            }
            if (indexAdd == -1) {
                addEtcItem.Add(index == -1 ? item : _etcItem[index]);
            }
            return true;
        }
        /// <summary>
        /// Applies the same per-item merge as the consumable list overload, keyed by
        /// etc_item_data_id.
        /// </summary>
        public bool Add(List<EtcItem> items) {
            foreach (var item in items) {
                var index = _etcItem.FindIndex(n => n.etc_item_data_id == item.etc_item_data_id);
                var indexAdd = addEtcItem.FindIndex(n => n.etc_item_data_id == item.etc_item_data_id);
                if (index == -1) {
                    _etcItem.Add(item);
                }
                else {
                    _etcItem[index].count += item.count;
                }
                if (indexAdd == -1) {
                    addEtcItem.Add(index == -1 ? item : _etcItem[index]);
                }
            }
            return true;
        }
    }
}
