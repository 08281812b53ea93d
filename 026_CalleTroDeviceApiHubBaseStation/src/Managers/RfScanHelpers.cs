/*
 * Maps the antenna IDs "a" through "d" to RF scan connection names, and maps those names to the
 * SSE paths for scan results and configuration.
 */
namespace CalleTro.DeviceApiHub.BaseStation.Managers;

public class RfScanHelpers : IRfScanHelpers
{
    public string GetConnectionName(string antennaId)
    {
        // Matching is exact and case-sensitive, so any other ID, including "A", throws
        // NotSupportedException.
        return antennaId switch
        {
            "a" => "RfScanA",
            "b" => "RfScanB",
            "c" => "RfScanC",
            "d" => "RfScanD",
            _ => throw new NotSupportedException("Antenna ID not supported")
        };
    }

    public string[] GetSubscriptions(string connectionName)
    {
        // Expects a name produced by GetConnectionName. Example: "RfScanC" returns the results
        // path and then the config path for antenna c.
        return connectionName switch
        {
            "RfScanA" => ["/api/rf/scan/a/0/results", "/api/rf/scan/a/0/config"],
            "RfScanB" => ["/api/rf/scan/b/0/results", "/api/rf/scan/b/0/config"],
            "RfScanC" => ["/api/rf/scan/c/0/results", "/api/rf/scan/c/0/config"],
            "RfScanD" => ["/api/rf/scan/d/0/results", "/api/rf/scan/d/0/config"],
            _ => throw new NotSupportedException("Frequency scan antenna ID not supported")
        };
    }

    /// <summary>
    /// Unlike the two lookups above, an unknown name returns false instead of throwing.
    /// </summary>
    public bool IsRfScan(string connectionName) =>
        connectionName == "RfScanA" ||
        connectionName == "RfScanB" ||
        connectionName == "RfScanC" ||
        connectionName == "RfScanD";
}
