/*
 * Registers migration version 1, whose Up and Down leave the database unchanged.
 */
using LiteDB;
using LiteDbMigrations;

namespace CalleTro.DeviceApiHub.DataAccess.DeviceApiHubMigrations;

[Migration(1, Description = "Initial DeviceApiHub Migration")]
public class InitialMigration : DatabaseMigration
{
    public override void Up(ILiteDatabase db)
    {
    }

    public override void Down(ILiteDatabase db)
    {
    }
}
