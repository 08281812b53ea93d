/*
 * Full notification preferences with nothing nullable except inside do-not-disturb, which is
 * nested as its own object.
 */
namespace CalleTro.Settings.Contracts.Dtos;

public class NotificationSettingsDto
{
	/// <summary>
	/// Must be set in the object initializer; the other fields default to false or zero.
	/// </summary>
	public required DoNotDisturbSettingsDto DoNotDisturbSettings { get; set; }
	public bool NotificationSounds { get; set; }
	public bool NotificationPreview { get; set; }
	public bool DisableAllNotifications { get; set; }
	public bool Warnings { get; set; }
	public bool PairingSuccess { get; set; }
	public bool UpdateInformation { get; set; }
	public int FirstWarningLevel { get; set; }
	public int SecondWarningLevel { get; set; }
	public bool SecondWarningLevelEnabled { get; set; }
}
