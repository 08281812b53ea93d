/*
 * Archived production content: a name, an optional icon and optional devices text.
 */
namespace CalleTro.Production.Application.Dtos;

public class StageProductionArchiveDto
{
    public string Name { get; set; }
    public string? Icon { get; set; }
    public string? Devices { get; set; }
}
