/*
 * Maps the user table and supplies a generic Entity Framework base context over PostgreSQL. Each
 * SQL<T> subclass is its own DbContext with one table. Insert writes at once, while Update only
 * marks an entity and needs a later SaveChanges on the same context.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace Server.SQL
{
    [Table("user", Schema = "gamedb")]
    public class User
    {
        [Newtonsoft.Json.JsonIgnore] public long id { get; set; }
        public string uuid { get; set; }
        [Newtonsoft.Json.JsonIgnore] public string mail { get; set; }
        public string nickname { get; set; }
        public long gold { get; set; }
        public long free_cash { get; set; }
        public long pay_cash { get; set; }
        /// <summary>
        /// Spends free cash first and takes any rest from paid cash, and balances change only on
        /// success. Example: free 30, pay 100, buy 50 gives free 0, pay 80 and true. Free 10, pay
        /// 20, buy 50 leaves both balances untouched and returns false.
        /// </summary>
        public bool buyCash(long buy)
        {
            if (buy == 0)
                return true;
            long free = this.free_cash;
            long pay = this.pay_cash;
            free -= buy;
            if (free < 0)
            {
                pay += free;
                free = 0;
            }
            if (pay >= 0)
            {
                this.free_cash = free;
                this.pay_cash = pay;
                return true;
            }
            return false;
        }

    }
    public class UserSQL : SQL<User>
    {
        public override DbSet<User> table { get; set; }


        public User SelectUuid(string uuid)
        {
            // SingleOrDefault returns null when no row matches and throws if more than one does.
            return table.SingleOrDefault(data => data.uuid == uuid);
        }

        public User SelectMail(string mail)
        {
            return table.SingleOrDefault(data => data.mail == mail);
        }

        public void Update(User user)
        {
            // Only marks the user as modified; nothing is written until SaveChanges runs.
            table.Update(user);
        }


        public override List<User> SelectUid(long user_id)
        {
            return null;
        }
    }

    public abstract class SQL<T> : DbContext where T : class
    {

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Options given from outside take precedence over the connection string from Statics.
            if (!optionsBuilder.IsConfigured)
            {
                optionsBuilder.UseNpgsql(Server.System.Statics.SQL_URL);
            }
        }


        public void Insert(T newData)
        {
            table.Add(newData);
            // Saving at once lets database-generated ids, such as User.id, be read right after
            // Insert.
            this.SaveChanges();
        }
        public void Insert(List<T> newData)
        {
            table.AddRange(newData);
            this.SaveChanges();
        }

        public List<T> Select()
        {
            return table.ToList();
        }

        public abstract DbSet<T> table { get; set; }

        /// <summary>
        /// Each read of this property begins a new transaction, which the caller must dispose.
        /// </summary>
        public IDbContextTransaction Transaction { get { return Database.BeginTransaction(); } }

        public abstract List<T> SelectUid(long user_id);
    }
}
