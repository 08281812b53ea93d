namespace CalleTro.Production.Application.ExternalServices;

public class AppSettings
{
    /// <summary>
    /// Folder of the production archives, under the application's configuration folder.
    /// </summary>
    public string ArchiveLocation { get; set; } = "Archive";
}
