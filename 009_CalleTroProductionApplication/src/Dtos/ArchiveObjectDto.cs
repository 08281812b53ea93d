namespace CalleTro.Production.Application.Dtos;

/// <summary>
/// An archived production: its archive id, its name and its content (a <see cref="StageProductionArchiveDto"/> as JSON).
/// </summary>
public class ArchiveObjectDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Content { get; set; }
}
