/*
 * Lists by id only the pairable devices to delete from one base station, whereas PairableMTMessage
 * carries full device DTOs.
 */
using System.Collections.Generic;

namespace CalleTro.DeviceApiHub.Contracts.ResultEvents.Monitoring
{
    public class PairableMTDeletedMessage
    {
        public int BaseStationId { get; set; }

        public List<int> PairableDevicesIds { get; set; } = new List<int>();
    }
}
