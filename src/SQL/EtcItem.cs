/*
 * Maps gamedb.etc_item, where each row holds a count of one etc item for one user. SelectUid lists
 * a user's rows by id.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;

namespace Server.SQL
{
    [Table("etc_item", Schema = "gamedb")]
    public class EtcItem
    {
        public long id { get; set; }
        public long user_id { get; set; }
        public long etc_item_data_id { get; set; }
        public int count { get; set; }
    }

    public class EtcItemSQL : SQL<EtcItem>
    {
        public override DbSet<EtcItem> table { get; set; }

        public override List<EtcItem> SelectUid(long user_id)
        {
            return table.Where(data => data.user_id == user_id).OrderBy(data => data.id).ToList();
        }
    }
}
