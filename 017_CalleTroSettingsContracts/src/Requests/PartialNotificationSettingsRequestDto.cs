/*
 * Carries a notification update in which every field is nullable, so any subset can be sent;
 * do-not-disturb is flattened into two fields here, while the full settings shape nests it.
 */
namespace CalleTro.Settings.Contracts.Requests;

public class PartialNotificationSettingsRequestDto
{
	public bool? DoNotDisturb { get; set; }
	/// <summary>
	/// No end time travels with this update, unlike the nested do-not-disturb settings.
	/// </summary>
	public string? DoNotDisturbSelectedValue { get; set; }
	public bool? NotificationSounds { get; set; }
	public bool? NotificationPreview { get; set; }
	public bool? DisableAllNotifications { get; set; }
	public bool? Warnings { get; set; }
	public bool? PairingSuccess { get; set; }
	public bool? UpdateInformation { get; set; }
	public int? FirstWarningLevel { get; set; }
	public int? SecondWarningLevel { get; set; }
	public bool? SecondWarningLevelEnabled { get; set; }
}
