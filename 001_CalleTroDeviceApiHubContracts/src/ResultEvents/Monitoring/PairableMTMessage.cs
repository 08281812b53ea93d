/*
 * Carries one base station id with its pairable devices as PairableDeviceDto objects, starting
 * with an empty list. It serves as the base for the created and changed messages.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using System.Collections.Generic;

namespace CalleTro.DeviceApiHub.Contracts.ResultEvents.Monitoring
{
    public class PairableMTMessage
    {
        public int BaseStationId { get; set; }

        public List<PairableDeviceDto> PairableDevices { get; set; } = new List<PairableDeviceDto>();
    }
}
