/*
 * The first LiteDB migration, numbered 1; both Up and Down leave the database unchanged.
 */
using LiteDB;
using LiteDbMigrations;

namespace CalleTro.Production.Application.Migrations;

[Migration(1, Description = "Initial Production Migration")]
public class InitialMigration : DatabaseMigration
{
    public override void Up(ILiteDatabase db)
    {
    }

    public override void Down(ILiteDatabase db)
    {
    }
}
