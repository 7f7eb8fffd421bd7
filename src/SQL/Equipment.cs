/*
 * Maps gamedb.equipment, where each row is one piece a user owns, of the kind named by
 * equipment_data_id.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;

namespace Server.SQL
{
    [Table("equipment", Schema = "gamedb")]
    public class Equipment
    {
        public long id { get; set; }
        public long user_id { get; set; }
        public long equipment_data_id { get; set; }
        /// <summary>
        /// 장착한 유닛의 DeckUnitInfo.id, 장착하지 않았으면 0
        /// </summary>
        public long equip_unit { get; set; }
        public int rand_stats { get; set; }
    }

    public class EquipmentSQL : SQL<Equipment>
    {
        public override DbSet<Equipment> table { get; set; }

        public Equipment SelectItem(long user_id, long id)
        {
            // The user_id condition means another user's piece comes back as null, as for units.
            return table.SingleOrDefault(data => data.user_id == user_id && data.id == id);
        }

        public void Update(Equipment equipment)
        {
            // Marks the row as modified only; SaveChanges must follow for it to be stored.
            table.Update(equipment);
        }

        public override List<Equipment> SelectUid(long user_id)
        {
            return table.Where(data => data.user_id == user_id).OrderBy(data => data.id).ToList();
        }
    }
}
