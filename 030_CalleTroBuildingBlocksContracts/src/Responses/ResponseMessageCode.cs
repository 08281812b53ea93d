namespace CalleTro.BuildingBlocks.Contracts.Responses;

/// <summary>
/// Message keys of a successful result that tell the firmware state of a device.
/// </summary>
public static class ResponseMessageCode
{
    public const string FirmwareUpdateRequired = nameof(FirmwareUpdateRequired);
    public const string FirmwareUpdateInProgress = nameof(FirmwareUpdateInProgress);
    public const string FirmwareUpdateIdleState = nameof(FirmwareUpdateIdleState);
    public const string Unknown = nameof(Unknown);
}
