/*
 * Maps gamedb.deck_info, where each row is one deck of a user. Its nine slot columns hold
 * DeckUnitInfo ids, with 0 for an empty slot.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;

namespace Server.SQL
{
    [Table("deck_info", Schema = "gamedb")]
    public class DeckInfo
    {
        public long id { get; set; }
        public long user_id { get; set; }
        public int deck_type { get; set; }
        public long deck_unit0_id { get; set; }
        public long deck_unit1_id { get; set; }
        public long deck_unit2_id { get; set; }
        public long deck_unit3_id { get; set; }
        public long deck_unit4_id { get; set; }
        public long deck_unit5_id { get; set; }
        public long deck_unit6_id { get; set; }
        public long deck_unit7_id { get; set; }
        public long deck_unit8_id { get; set; }
    }

    public class DeckInfoSQL : SQL<DeckInfo>
    {
        public override DbSet<DeckInfo> table { get; set; }

        /// <summary>
        /// DbSet.Update only marks the entity as modified in EF Core; nothing reaches the database
        /// until SaveChanges runs on this context.
        /// </summary>
        public void Update(DeckInfo deckInfo)
        {
            table.Update(deckInfo);
        }

        public override List<DeckInfo> SelectUid(long user_id)
        {
            // Ordering by id keeps a user's decks in creation order.
            return table.Where(data => data.user_id == user_id).OrderBy(data => data.id).ToList();
        }
    }
}
