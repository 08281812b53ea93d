/*
 * String keys for kinds of SSE client connection; nameof makes each value equal its own name, so
 * RfScanA holds the string "RfScanA".
 */
namespace CalleTro.DeviceApiHub.BaseStation.Enums;

public static class SseClientType
{
    public const string Main = nameof(Main);
    public const string RfScanA = nameof(RfScanA);
    public const string RfScanB = nameof(RfScanB);
    public const string RfScanC = nameof(RfScanC);
    public const string RfScanD = nameof(RfScanD);
    public const string AudioLevels = nameof(AudioLevels);
    public const string FirmwareUpdateConnection = nameof(FirmwareUpdateConnection);
}
