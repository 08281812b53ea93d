/*
 * Carries one sub-antenna's binding as text. It serializes to JSON as subAntennaId and binding,
 * and both values are fixed when the object is constructed.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models
{
    public class AntennaBindingUpdate
    {
        [JsonPropertyName("subAntennaId")]
        public int SubAntennaId { get; }

        [JsonPropertyName("binding")]
        public string Binding { get; }

        public AntennaBindingUpdate(int subAntennaId, string binding)
        {
            SubAntennaId = subAntennaId;
            Binding = binding;
        }
    }
}
