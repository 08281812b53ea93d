/*
 * Analytics identifiers and consent flags, all nullable, so unset stays distinct from false.
 */
namespace CalleTro.Settings.Contracts.Dtos;

public class MatomoSettingsDto
{
	public Guid? MatomoUserId { get; set; }
	public Guid? SessionId { get; set; }
	public bool? IsTrackingConfirmed { get; set; }
	public bool? TrackingPreference { get; set; }
}
