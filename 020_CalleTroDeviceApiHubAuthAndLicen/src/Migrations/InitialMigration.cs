/*
 * Registers migration number 1 for a LiteDB database. Up and Down are both empty, so applying or
 * reverting it changes no data.
 */
using LiteDB;
using LiteDbMigrations;

namespace CalleTro.DeviceApiHub.AuthAndLicensing.Migrations;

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
