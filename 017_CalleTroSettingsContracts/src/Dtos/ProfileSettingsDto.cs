/*
 * Holds two profile image URLs, either of which may be null.
 */
namespace CalleTro.Settings.Contracts.Dtos;

public class ProfileSettingsDto
{
	public string? ProfileImageUrl { get; set; }
	public string? ProfileIconImageUrl { get; set; }
}
