/*
 * Pairs a display name with its value, both fixed at construction.
 */
namespace CalleTro.Settings.Contracts.Dtos;

public class DisplayItemDto
{
	public string Name { get; }
	public string Value { get; }

	public DisplayItemDto(string name, string value)
	{
		Name = name;
		Value = value;
	}
}
