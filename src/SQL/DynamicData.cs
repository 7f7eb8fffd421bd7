/*
 * Maps gamedb.dynamic_data, a name–value table that is not tied to users, so SelectUid returns
 * null.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;

namespace Server.SQL
{
    [Table("dynamic_data", Schema = "gamedb")]
    public class DynamicData
    {
        public int id { get; set; }
        public string name { get; set; }
        public string value { get; set; }
    }

    public class DynamicDataSQL : SQL<DynamicData>
    {
        public override DbSet<DynamicData> table { get; set; }

        public DynamicData SelectName(string name)
        {
            // Returns null when no row has this name.
            return table.SingleOrDefault(data => data.name == name);
        }

        public void Update(int id, string value)
        {
            // Single throws when no row has this id. Unlike the other Update methods, this one
            // saves at once.
            var data = table.Single(data => data.id == id);
            data.value = value;
            SaveChanges();
        }

        public override List<DynamicData> SelectUid(long user_id)
        {
            return null;
        }
    }
}
