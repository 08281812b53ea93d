/*
 * A stage production that stores its device mapping as a JSON string in Devices, with a private
 * cache of the deserialized MappedDevice list. Each mutation looks up the device, changes it,
 * rebuilds the list with that device appended last, and hands the list to SetMappedDevices, which
 * refreshes both the cache and the JSON. GetMappedDevices deserializes afresh on every call and
 * replaces the cache, so objects handed out earlier drop out of it.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using System.Text.Json;

namespace CalleTro.Production.Shared.Entities
{
    public class StageProduction : BaseEntity
    {

        /// <summary>
        /// This is the highest sorting index over all terminals of all cached devices, or -1 when
        /// the cache is null or empty so that numbering starts at 0. It reads only the cache, never
        /// Devices.
        /// </summary>
        private int _maxSortingIndex 
        {
            get
            {
                if (_cachedMappedDevices == null || !_cachedMappedDevices.Any()) return -1;
                return _cachedMappedDevices.SelectMany(d => d.SortedMobileTerminals).DefaultIfEmpty().Max(s => s?.SortingIndex ?? -1);
            }
        }

        private IList<MappedDevice>? _cachedMappedDevices;
        /// <summary>
        ///     Name product
        /// </summary> 
        public string Name { get; set; }
        public string? Icon { get; set; }

        /// <summary>
        ///     Production or not
        /// </summary>
        public ProductionState ProductionState { get; private set; }
        /// <summary>
        ///     List device for product, save JSON
        /// </summary>
        public string? Devices { get; private set; }

        public bool SoloControl { get; set; }

		public StageProduction(string name, string? devices, string? icon, bool soloControl = false)
        {
            Name = name;
            Icon = icon;
            Created = DateTime.Now;
            Modified = DateTime.Now;
            ProductionState = ProductionState.Draft;
            SoloControl = soloControl;

            // Without a JSON string the production has no devices and Devices stays null.
            if (devices == null) return;

            // The JSON is parsed and then written back through SetMappedDevices, which also fills
            // the cache. Malformed JSON makes the deserializer throw, and a literal null stops
            // here.
            var mappedDevices = JsonSerializer.Deserialize<List<MappedDevice>>(devices);

            if (mappedDevices == null) return;

			SetMappedDevices(mappedDevices);
		}

        /// <summary>
        /// Both timestamps take the given time instead of now, and solo control is passed as false.
        /// </summary>
        public StageProduction(string name, string? devices, string? icon, DateTime creationTime, bool deviceInUseMark = false) : this(name, devices, icon, false)
		{
			Created = creationTime;
            Modified = creationTime;
		}

        public IReadOnlyList<MappedDevice> GetMappedDevices()
        {
            // A null or empty Devices yields a new empty list and leaves the cache as it was.
            if (!string.IsNullOrEmpty(Devices))
            {
                var mappedDevices = JsonSerializer.Deserialize<List<MappedDevice>>(Devices);
                if (mappedDevices != null)
                {
                    _cachedMappedDevices = mappedDevices;
                    return mappedDevices;
                }
            }
            return new List<MappedDevice>();
        }

        public void SetMappedDevices(List<MappedDevice> mappedDevices)
        {
            // The cache keeps this exact list, so in-place edits to its devices show in the cache
            // but not in Devices until this method runs again.
            _cachedMappedDevices = mappedDevices;
            var devicesJson = JsonSerializer.Serialize(mappedDevices);
            Devices = devicesJson;
        }

        public MappedDevice GetDevice(int deviceId)
        {
            if (_cachedMappedDevices != null) {
                // SingleOrDefault returns null when the ID is absent and throws when two devices
                // share it.
                return _cachedMappedDevices.SingleOrDefault(item => item.DeviceId == deviceId);
            }
            else
            {
                return GetMappedDevices().SingleOrDefault(x => x.DeviceId == deviceId);
            }
        }

        public void AddOrUpdateDevice(int deviceId, DeviceModel deviceModel, int? mobileTerminalId = null)
        {
            var device = GetDevice(deviceId);

            if (device == null)
            {
                device = new MappedDevice(deviceId, deviceModel, mobileTerminalId, GetMappedDevices());
                var updatedDevices = new List<MappedDevice>(GetMappedDevices()) { device };
                SetMappedDevices(updatedDevices);
            }
            else if (mobileTerminalId.HasValue)
            {
                var mappedDevices = GetMappedDevices();
                device.AddMobileTerminal(mobileTerminalId.Value);
                // The fresh copy of this device is dropped and the changed instance is appended,
                // so the device moves to the end of the list.
                var updatedDevices = new List<MappedDevice>(mappedDevices.Where(x => x.DeviceId != deviceId)) { device };
                SetMappedDevices(updatedDevices);
            }
        }

        public void AddOrUpdateDevice(int deviceId, DeviceModel deviceModel, int[] mobileTerminalIds)
        {
            var device = GetDevice(deviceId);


            if (device == null)
            {
                // Indices continue from the cached maximum in array order, so cached indices 2 and
                // 5 with IDs [7, 9] give ID 7 index 6 and ID 9 index 7.
                var sortedMobileTerminals = mobileTerminalIds.Select((id, index) => new SortedMobileTerminal() { SortingIndex = _maxSortingIndex + 1 + index, MobileTerminalId = id }).ToList();
                device = new MappedDevice(deviceId, deviceModel, sortedMobileTerminals);
                var updatedDevices = new List<MappedDevice>(GetMappedDevices()) { device };
                SetMappedDevices(updatedDevices);
            }
            else
            {
                foreach (var id in mobileTerminalIds)
                {
                    device.AddMobileTerminal(id);
                }
                var updatedDevices = new List<MappedDevice>(GetMappedDevices().Where(x => x.DeviceId != deviceId)) { device };
                SetMappedDevices(updatedDevices);
            }
        }


        public void RemoveDevice(int deviceId)
        {
            // An unknown ID leaves the list unchanged, though Devices is still rewritten.
            var updatedDevices = GetMappedDevices().Where(device => device.DeviceId != deviceId).ToList();
            SetMappedDevices(updatedDevices);
        }

        public void RemoveMobileTerminal(int deviceId, int mobileTerminalId)
        {
            var device = GetDevice(deviceId);
            if (device == null)
            {
                return;
            }
            var updated = device.RemoveMobileTerminal(mobileTerminalId);

            var updatedDevices = new List<MappedDevice>(GetMappedDevices().Where(x => x.DeviceId != deviceId)) { updated };
            SetMappedDevices(updatedDevices);
        }

        public void RemoveMobileTerminals(int deviceId, List<int> mobileTerminalIds)
        {
            var device = GetDevice(deviceId);

            if (device == null)
            {
                return;
            }

            foreach (var mobileTerminalId in mobileTerminalIds)
            {
                device = device.RemoveMobileTerminal(mobileTerminalId);
            }
            var updatedDevices = new List<MappedDevice>(GetMappedDevices().Where(x => x.DeviceId != deviceId)) { device };
            SetMappedDevices(updatedDevices);
        }

        public void SetProductionState(ProductionState state)
        {
            ProductionState = state;
            // Changing state also stamps Modified with local time.
            Modified = DateTime.Now;
        }

        public static StageProduction Duplicate(StageProduction production, string name)
        {
            // The copy takes the new name, icon, solo control flag and Modified time but no
            // devices, starts in Draft, and gets Created set to now.
            return new StageProduction(name, null, production.Icon, DateTime.Now, production.SoloControl) { Modified = production.Modified, SoloControl = production.SoloControl };
        }
    }
}
