/*
 * Maps gamedb.deck_unit_info, where each row is one unit a user owns. unit_data_id names its kind,
 * and the six equip columns hold Equipment ids, with 0 for an empty slot.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;

namespace Server.SQL
{
    [Table("deck_unit_info", Schema = "gamedb")]
    public class DeckUnitInfo
    {
        public long id { get; set; }
        public long user_id { get; set; }
        public long unit_data_id { get; set; }
        public long equip0_id { get; set; }
        public long equip1_id { get; set; }
        public long equip2_id { get; set; }
        public long equip3_id { get; set; }
        public long equip4_id { get; set; }
        public long equip5_id { get; set; }
    }

    public class DeckUnitInfoSQL : SQL<DeckUnitInfo>
    {
        public override DbSet<DeckUnitInfo> table { get; set; }

        public DeckUnitInfo SelectItem(long user_id, long id)
        {
            // Matching user_id as well as id makes another user's unit come back as null.
            return table.SingleOrDefault(data => data.user_id == user_id && data.id == id);
        }

        public void Update(DeckUnitInfo deckUnitInfo)
        {
            // Only marks the row as modified; it is written on the next SaveChanges.
            table.Update(deckUnitInfo);
        }

        public override List<DeckUnitInfo> SelectUid(long user_id)
        {
            return table.Where(data => data.user_id == user_id).OrderBy(data => data.id).ToList();
        }
    }
}
