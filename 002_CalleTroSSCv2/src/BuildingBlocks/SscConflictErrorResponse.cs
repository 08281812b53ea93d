/*
 * Binds the "reason" property of a conflict error's JSON body; if the property is absent, Reason
 * stays null.
 */
using System.Text.Json.Serialization;

namespace CalleTro.SSCv2.BuildingBlocks;

public class SscConflictErrorResponse
{
    [JsonPropertyName("reason")]
    public string? Reason { get; set; }
}
