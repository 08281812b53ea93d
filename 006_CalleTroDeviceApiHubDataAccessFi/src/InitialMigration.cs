/*
 * Defines a LiteDB migration whose upgrade and rollback steps both leave the database unchanged.
 */
using LiteDB;
using LiteDbMigrations;

namespace CalleTro.DeviceApiHub.DataAccess.FirmwareMigrations
{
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
