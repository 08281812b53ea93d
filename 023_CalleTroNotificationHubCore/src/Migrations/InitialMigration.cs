/*
 * Declares migration version 1 with no changes; Up and Down both leave the database untouched.
 */
using LiteDB;
using LiteDbMigrations;

namespace CalleTro.NotificationHub.Core.Migrations
{
    [MigrationAttribute(1, Description = "Initial Migration")]
    public class InitialMigration : DatabaseMigration
    {
        public override void Up(ILiteDatabase db)
        {
        }

        public override void Down(LiteDB.ILiteDatabase db)
        {
        }
    }
}
