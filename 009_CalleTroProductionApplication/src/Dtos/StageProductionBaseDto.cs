/*
 * The name and icon of a production, both optional.
 */
namespace CalleTro.Production.Application.Dtos;

public class StageProductionBaseDto
{
    public string? Name { get; set; }
    public string? Icon { get; set; }
}
