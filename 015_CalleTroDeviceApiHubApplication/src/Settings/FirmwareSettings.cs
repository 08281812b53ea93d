/*
 * Holds the firmware folder, file extension and default update file name, bound from the
 * FolderSettings configuration section.
 */
namespace CalleTro.DeviceApiHub.Application.Settings;

public class FirmwareSettings
{
    public const string SectionName = "FolderSettings";

    public string FolderName { get; set; } = "Firmware";
    
    public string Extension { get; set; } = ".evlebex"; 
    
    public string SmoUpdateFirmwareFileName { get; set; } = "DefaultFirmwareUpdate";
}
