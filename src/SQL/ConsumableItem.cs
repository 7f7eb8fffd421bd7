/*
 * Maps gamedb.consumable_item, where each row holds a count of one consumable kind for one user.
 * SelectUid returns a user's rows ordered by id, so answers list them oldest first.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;

namespace Server.SQL
{
    [Table("consumable_item", Schema = "gamedb")]
    public class ConsumableItem
    {
        public long id { get; set; }
        public long user_id { get; set; }
        public long consumable_item_data_id { get; set; }
        public int count { get; set; }
    }

    public class ConsumableItemSQL : SQL<ConsumableItem>
    {
        public override DbSet<ConsumableItem> table { get; set; }

        public override List<ConsumableItem> SelectUid(long user_id)
        {
            return table.Where(data => data.user_id == user_id).OrderBy(data => data.id).ToList();
        }
    }
}
