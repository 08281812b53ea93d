/*
 * Serializes a port's binding changes to JSON as antennaPortId plus a bindings array. The id is
 * fixed at construction, and entries are added to the get-only Bindings list.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models
{
    public class AntennaPortUpdate
    {
        [JsonPropertyName("antennaPortId")]
        public string AntennaPortId { get; }

        [JsonPropertyName("bindings")]
        public List<AntennaBindingUpdate> Bindings { get; } = new List<AntennaBindingUpdate>();

        public AntennaPortUpdate(string antennaPortId)
        {
            AntennaPortId = antennaPortId;
        }
    }
}
