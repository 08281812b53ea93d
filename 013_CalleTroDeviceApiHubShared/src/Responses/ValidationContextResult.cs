/*
 * Validity flag, with all validation errors held in one string.
 */
namespace CalleTro.DeviceApiHub.Shared.Responses;

public class ValidationContextResult
{
    public bool IsValid { get; set; }
    public string ValidationErrors { get; set; }
}
