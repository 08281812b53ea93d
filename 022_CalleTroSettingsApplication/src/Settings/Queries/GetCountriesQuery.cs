/*
 * Returns the country list translated into the requested language. The handler reads Language only
 * when it handles the request, so any change made through SetLanguage before then is what the
 * service receives.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Contracts.Dtos;
using MediatR;

namespace CalleTro.Settings.Application.Settings.Queries;

public class GetCountriesQuery(string language) : IRequestWrapper<List<DisplayItemDto>>
{
    public string Language { get; private set; } = language;

    /// <summary>
    /// Language has a private setter, so this method is the only way to change the value after
    /// construction.
    /// </summary>
    public void SetLanguage(string language)
    {
        Language = language;
    }
}

public class GetCountriesQueryHandler : IHandlerWrapper<GetCountriesQuery, List<DisplayItemDto>>
{
    private readonly ISettingsService _service;

    public GetCountriesQueryHandler(ISettingsService service)
    {
        _service = service;
    }

    public async Task<ResponseResult<List<DisplayItemDto>>> Handle(GetCountriesQuery request,
        CancellationToken cancellationToken)
    {
        var countries = await _service.GetTranslatedCountries(request.Language);

        // If the service finds no countries, the result is still Ok with an empty list.
        return BuildingBlocks.Contracts.Responses.ResponseResult.Ok(countries);
    }
}
