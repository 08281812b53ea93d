/*
 * Groups language, region, time zone, date format and analytics settings; any may be null.
 */
namespace CalleTro.Settings.Contracts.Dtos;

public class GeneralSettingsDto
{
	public string? LanguageCode { get; set; }
	public string? CountryCode { get; set; }
	public string? TimeZoneId { get; set; }
	public string? DateFormat { get; set; }
	public MatomoSettingsDto? MatomoSettings { get; set; }
}
