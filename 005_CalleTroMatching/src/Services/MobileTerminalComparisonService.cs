/*
 * Compares a base station's production mobile terminals with those reported by the device,
 * matching them by MtUid, and returns one AudioInterruptionResult per difference. Compare first
 * adds Remove results for production terminals the device lacks, then Unassign results for device
 * terminals production lacks, then Reconfigure or Reassign results for terminals present on both
 * sides whose settings differ. Each result carries the production base station's Id.
 */
using CalleTro.Matching.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.Matching.Interfaces;

namespace CalleTro.Matching.Services;

public class MobileTerminalComparisonService : IMobileTerminalComparisonService
{
    public List<AudioInterruptionResult> Compare(BaseStationDto productionBaseStation,
        List<MobileTerminalDto> deviceMobileTerminals)
    {
        List<AudioInterruptionResult> results = new List<AudioInterruptionResult>();

        results.AddRange(GetNotPairedMobileTerminals(productionBaseStation, deviceMobileTerminals));
        results.AddRange(GetNotUsedMobileTerminals(productionBaseStation, deviceMobileTerminals));

        foreach (MobileTerminalDto productionMobileTerminal in productionBaseStation.MobileTerminals) {
            // SingleOrDefault throws if more than one device terminal shares this MtUid. A
            // production terminal with no device match was already reported as Remove, so it is
            // skipped here.
            MobileTerminalDto? deviceMobileTerminal = deviceMobileTerminals.SingleOrDefault(x =>
                x.MtUid == productionMobileTerminal.MtUid);
            if (deviceMobileTerminal == null)
                continue;
            if (DetectConfigMismatch(productionMobileTerminal, deviceMobileTerminal)) {
                // A mismatch with equal RfChannel, such as only Name differing, gives Reconfigure.
                // Any RfChannel difference also counts as a mismatch and gives Reassign.
                AudioInterruptionActionType actionType =
                    productionMobileTerminal.RfChannel == deviceMobileTerminal.RfChannel
                        ? AudioInterruptionActionType.Reconfigure
                        : AudioInterruptionActionType.Reassign;

                results.Add(new AudioInterruptionResult(
                    type: AudioInterruptionResultType.MobileTerminal,
                    actionType: actionType,
                    targetBaseStationId: productionBaseStation.Id,
                    targetId: productionMobileTerminal.MtUid,
                    messageKey: "api_error_matching_mobile_terminal_configuration_mismatch"));
            }
        }

        return results;
    }

    /// <summary>
    /// Except is a set difference on the nullable uids, so repeated uids yield one result and a
    /// null uid on both sides counts as matched. Being an iterator, it runs when Compare's AddRange
    /// enumerates it.
    /// </summary>
    private static IEnumerable<AudioInterruptionResult> GetNotUsedMobileTerminals(
        BaseStationDto productionBaseStation, List<MobileTerminalDto> deviceMobileTerminals)
    {
        var notUsedMobileTerminalUids =
            deviceMobileTerminals.Select(x => x.MtUid)
                .Except(productionBaseStation.MobileTerminals.Select(x => x.MtUid));
        foreach (int? notUsedMobileTerminalUid in notUsedMobileTerminalUids) {
            yield return new AudioInterruptionResult(
                type: AudioInterruptionResultType.MobileTerminal,
                actionType: AudioInterruptionActionType.Unassign,
                targetBaseStationId: productionBaseStation.Id,
                targetId: notUsedMobileTerminalUid,
                messageKey: "api_error_matching_mobile_terminal_not_used_in_production");
        }
    }

    /// <summary>
    /// Mirror of GetNotUsedMobileTerminals: production uids missing from the device list, each
    /// reported once as Remove.
    /// </summary>
    private static IEnumerable<AudioInterruptionResult> GetNotPairedMobileTerminals(
        BaseStationDto productionBaseStation, List<MobileTerminalDto> deviceMobileTerminals)
    {
        var notPairedMobileTerminalUids =
            productionBaseStation.MobileTerminals.Select(x => x.MtUid)
                .Except(deviceMobileTerminals.Select(x => x.MtUid));

        foreach (int? notPairedMobileTerminalUid in notPairedMobileTerminalUids) {
            yield return new AudioInterruptionResult(
                type: AudioInterruptionResultType.MobileTerminal,
                actionType: AudioInterruptionActionType.Remove,
                targetBaseStationId: productionBaseStation.Id,
                targetId: notPairedMobileTerminalUid,
                messageKey: "api_error_matching_mobile_terminal_not_paired");
        }
    }

    /// <summary>
    /// Returns true when any of the eleven compared settings differs. Fields not listed here never
    /// cause a mismatch.
    /// </summary>
    private static bool DetectConfigMismatch(MobileTerminalDto productionMT, MobileTerminalDto deviceMT)
    {
        if (productionMT.IemAudiolinkId == deviceMT.IemAudiolinkId
            && productionMT.MicAudiolinkId == deviceMT.MicAudiolinkId
            && productionMT.Name == deviceMT.Name
            && productionMT.MicPreampGain == deviceMT.MicPreampGain
            && productionMT.RfChannel == deviceMT.RfChannel
            && productionMT.MicLineSelection == deviceMT.MicLineSelection
            && productionMT.HeadphoneBalance == deviceMT.HeadphoneBalance
            && productionMT.MicLowCut == deviceMT.MicLowCut
            && productionMT.CableEmulation == deviceMT.CableEmulation
            && productionMT.MicTestToneEnabled == deviceMT.MicTestToneEnabled
            && productionMT.MicTestToneLevel == deviceMT.MicTestToneLevel) {
            return false;
        }
        return true;
    }
}
