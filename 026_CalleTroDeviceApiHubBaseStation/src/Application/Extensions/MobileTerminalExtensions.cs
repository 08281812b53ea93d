/*
 * Applies a partial mobile terminal update in place: a null request field leaves the stored value,
 * and a non-null one replaces it. A change of RF channel resets both audio link ids to -1 instead
 * of taking them from the request.
 */
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Extensions;

public static class MobileTerminalExtensions
{
    public static void Update(this MobileTerminalDto mobileTerminal, MobileTerminalUpdateRequest request)
    {
        if (request == null) return;

        // This is computed before RfChannel is overwritten, and it is true only when both channels
        // are set and differ. Example: a stored 2 with a request of 3 and MicAudioLink 5 gives
        // MicAudiolinkId -1, while a request of 2, or a stored null, keeps 5.
        var isRfChanged = request.RfChannel is not null && mobileTerminal.RfChannel is not null && mobileTerminal.RfChannel != request.RfChannel;

        mobileTerminal.Name = request.Name ?? mobileTerminal.Name;
        mobileTerminal.RfChannel = request.RfChannel is not null ? request.RfChannel : mobileTerminal.RfChannel;
        mobileTerminal.MicAudiolinkId = !isRfChanged ? request.MicAudioLink ?? mobileTerminal.MicAudiolinkId : -1;
        mobileTerminal.IemAudiolinkId = !isRfChanged ? request.IemAudioLink ?? mobileTerminal.IemAudiolinkId : -1;
        mobileTerminal.HeadphoneVolume = request.HeadphoneVolume is not null ? request.HeadphoneVolume : mobileTerminal.HeadphoneVolume;
        mobileTerminal.HeadphoneBalance = request.HeadphoneBalance is not null ? request.HeadphoneBalance : mobileTerminal.HeadphoneBalance;
        mobileTerminal.MicPreampGain = request.MicPreampGain is not null ? request.MicPreampGain : mobileTerminal.MicPreampGain;
        mobileTerminal.MicLowCut = request.MicLowCut is not null ? request.MicLowCut : mobileTerminal.MicLowCut;
        mobileTerminal.Identify = request.Identify ?? mobileTerminal.Identify;
        mobileTerminal.MicLineSelection = request.MicLineSelection is not null ? request.MicLineSelection : mobileTerminal.MicLineSelection;
    }
}
