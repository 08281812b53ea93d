/*
 * Declares migration version 1 of the settings database; both Up and Down leave the database
 * unchanged.
 */
using LiteDB;
using LiteDbMigrations;
using CalleTro.Settings.Domain.Entities;

namespace CalleTro.Settings.DataAccess.Migrations
{
    [Migration(1, Description = "Initial Migration")]
    public class InitialMigration : DatabaseMigration
    {
        public override void Up(ILiteDatabase db)
        {

        }

        public override void Down(ILiteDatabase db)
        {

        }
    }
}
