/*
 * Holds do-not-disturb state, with its end kept as a long.
 */
namespace CalleTro.Settings.Contracts.Dtos;

public class DoNotDisturbSettingsDto
{
	public bool IsActive { get; set; }
	public long DateTo { get; set; }
	public string? SelectedValue { get; set; }
}
