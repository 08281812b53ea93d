/*
 * Names a base station and the mobile terminal ids to remove from it; the id list starts empty.
 */
using System.Collections.Generic;

namespace CalleTro.DeviceApiHub.Contracts.ResultEvents.Monitoring
{
    public class MobileTerminalsDeleteMessage
    {
        public int BaseStationId { get; set; }
        public List<int> MobileTerminalIds { get; set; } = new List<int>();
    }
}
