/*
 * Shared id and creation timestamp for stored settings records; neither is assigned here.
 */
namespace CalleTro.Settings.Domain.Entities
{
    public class SettingsBase
    {
        public int Id { get; set; }

        public DateTime CreateDate { get; set; }

    }
}
