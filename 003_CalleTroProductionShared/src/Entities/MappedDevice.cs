/*
 * Holds one device of a production together with its ordered mobile terminals, each tagged with a
 * sorting index. Instances come from JSON through the attributed constructor or from code through
 * the second one, and the add and remove methods change them in place and return the same instance
 * for chaining.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using System.Text.Json.Serialization;

namespace CalleTro.Production.Shared.Entities
{
    public class MappedDevice
    {
        public int DeviceId { get; }
        /// <summary>
        /// The enum is written to and read from JSON as its name rather than a number.
        /// </summary>
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public DeviceModel DeviceModel { get; }

        public List<SortedMobileTerminal> SortedMobileTerminals { get; set; } = new List<SortedMobileTerminal>();
        /// <summary>
        /// The deserializer needs this constructor because DeviceId and DeviceModel have no
        /// setters, so parameter names must match the property names.
        /// </summary>
        [JsonConstructor]
        public MappedDevice(int deviceId, DeviceModel deviceModel, List<SortedMobileTerminal> sortedMobileTerminals) { 
            DeviceId = deviceId;
            DeviceModel = deviceModel;
            SortedMobileTerminals = sortedMobileTerminals;
        }
        public MappedDevice(
            int deviceId, 
            DeviceModel deviceModel, 
            int? mobileTerminalId
            , IEnumerable<MappedDevice>? allDevices = null
            )
        {
            DeviceId = deviceId;
            DeviceModel = deviceModel;
            if (mobileTerminalId.HasValue)
            {
                int maxIndex = 0;
                if (allDevices != null)
                {
                    // The index continues after the highest one across every device given, so
                    // existing indices 0, 1 and 3 give 4. An empty collection yields -1 and so
                    // index 0, while a null collection gives index 1.
                    maxIndex = allDevices.SelectMany(d => d.SortedMobileTerminals).DefaultIfEmpty().Max(s => s?.SortingIndex ?? -1);
                }
                SortedMobileTerminals.Add(new SortedMobileTerminal()
                {
                    SortingIndex = maxIndex + 1,
                    MobileTerminalId = mobileTerminalId.Value
                });
            }
        }

        public MappedDevice AddMobileTerminal(int mobileTerminalId)
        {
            // A terminal already listed keeps its place, so repeated adds create no duplicates.
            var contains = SortedMobileTerminals.Exists(sortedMobileTerminal => sortedMobileTerminal.MobileTerminalId == mobileTerminalId);
            if (!contains)
            {
                // Only this device's terminals count here, and with none the -1 makes the first
                // index 0.
                int maxIndex = SortedMobileTerminals.DefaultIfEmpty().Max(s => s?.SortingIndex ?? -1);
                SortedMobileTerminals.Add(new SortedMobileTerminal()
                {
                    SortingIndex = maxIndex + 1,
                    MobileTerminalId = mobileTerminalId
                });
            }
            return this;
        }
        public MappedDevice RemoveMobileTerminal(int mobileTerminalId)
        {
            // Only the first entry with that ID is removed, and an unknown ID changes nothing.
            if (SortedMobileTerminals.Exists(sortedMobileTerminal => sortedMobileTerminal.MobileTerminalId == mobileTerminalId))
            {
                var sortedMobileTerminal = SortedMobileTerminals.FirstOrDefault(s => s.MobileTerminalId == mobileTerminalId);
				if (sortedMobileTerminal != null)
				{
                    SortedMobileTerminals.Remove(sortedMobileTerminal);
				}
            }
            return this;
        }
    }

    public class SortedMobileTerminal
    {
        public int SortingIndex { get; set; }
        public int MobileTerminalId { get; set; }

    }
}
