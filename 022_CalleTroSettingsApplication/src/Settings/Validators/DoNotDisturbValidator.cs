using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Contracts.Requests;

namespace CalleTro.Settings.Application.Settings.Validators;

public class DoNotDisturbValidator : IDoNotDisturbValidator
{
    private readonly string[] PossibleOptions = { "1", "24", "0" };

    /// <summary>
    ///     Server must validate incoming requests, because client may ignore client-side validation
    ///     or desynchronization between client-applications
    /// </summary>
    public bool IsValid(PartialNotificationSettingsRequestDto request)
    {
        return string.IsNullOrEmpty(request.DoNotDisturbSelectedValue)
               || PossibleOptions.Contains(request.DoNotDisturbSelectedValue);
    }
}
