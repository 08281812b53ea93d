/*
 * Declares one marker interface per kind of server-sent device event; each derives from
 * ISseEventHandler and adds no members. Their only role is to be distinct types, so a separate
 * implementation can be registered and requested for each event kind while all share the
 * ISseEventHandler contract.
 */
using CalleTro.DeviceApiHub.Application.Interfaces;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

// One handler type per SSE resource path (see SseMessageProcessor).
public interface IMobileTerminalSseEventHandler : ISseEventHandler;
/// <summary>
/// This is kept apart from IMobileTerminalSseEventHandler, so pairable terminals and mobile
/// terminals each get their own handler.
/// </summary>
public interface IPairableMobileTerminalSseEventHandler : ISseEventHandler;
public interface IAudioLinkSseEventHandler : ISseEventHandler;
public interface IAudioLevelSseEventHandler : ISseEventHandler;
public interface IAudioInputSseEventHandler : ISseEventHandler;
public interface IDevicePairingSseEventHandler : ISseEventHandler;
public interface IAudioOutputSseEventHandler : ISseEventHandler;
public interface IFirmwareUpdateSseEventHandler : ISseEventHandler;
public interface IMtFirmwareUpdateSseEventHandler : ISseEventHandler;
public interface IDeviceIdentifyingSseEventHandler : ISseEventHandler;
public interface INetworkAdapterSseEventHandler : ISseEventHandler;
public interface IDeviceSiteSseEventHandler : ISseEventHandler;
public interface IRfChannelSseEventHandler : ISseEventHandler;
public interface IAntennaPortSseEventHandler : ISseEventHandler;
/// <summary>
/// MADI1, MADI2, word clock and network each have two handlers, one for the audio interface and one
/// for its clock, so clock events are handled apart from interface events.
/// </summary>
public interface IAudioInterfaceMadi1SseEventHandler : ISseEventHandler;
public interface IAudioInterfaceMadi1ClockSseEventHandler : ISseEventHandler;
public interface IAudioInterfaceMadi2SseEventHandler : ISseEventHandler;
public interface IAudioInterfaceMadi2ClockSseEventHandler : ISseEventHandler;
public interface IAudioInterfaceWordClockSseEventHandler : ISseEventHandler;
public interface IAudioInterfaceWordClockClockSseEventHandler : ISseEventHandler;
public interface IAudioInterfaceNetworkSseEventHandler : ISseEventHandler;
public interface IAudioInterfaceNetworkClockSseEventHandler : ISseEventHandler;
public interface IFrequencyScanSseEventHandler : ISseEventHandler;
public interface IFanErrorStateSseEventHandler : ISseEventHandler;
public interface ITemperatureStateSseEventHandler : ISseEventHandler;
public interface IPowerSupplyStateSseEventHandler : ISseEventHandler;
public interface IRfRestrictionsSseEventHandler : ISseEventHandler;
public interface IPendingActionSseEventHandler : ISseEventHandler;
/// <summary>
/// This is separate from IFrequencyScanSseEventHandler, so the scan's settings and the scan itself
/// are handled by different types.
/// </summary>
public interface IFrequencyScanConfigSseEventHandler : ISseEventHandler;
public interface ILicenseEntitlementSseEventHandler : ISseEventHandler;
public interface IBaseStationStateSseEventHandler : ISseEventHandler;
public interface IUsageMarkSseEventHandler : ISseEventHandler;
