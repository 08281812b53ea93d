/*
 * Two-value firmware update state: Idle is zero, Updating is one.
 */
namespace CalleTro.DeviceApiHub.Contracts.Models;

public enum MtFirmwareUpdateState { Idle=0, Updating=1 }
