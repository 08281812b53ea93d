/*
 * Guards the country list query. The requested language goes to the language validator, and an
 * unsupported code ends the pipeline with a validation error that carries no data, so the handler
 * never runs.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Application.Settings.Queries;
using CalleTro.Settings.Contracts.Dtos;
using MediatR;

namespace CalleTro.Settings.Application.Settings.Pipelines;

public class GetCountriesQueryPipelineBehaviour(ILanguageValidator languageValidator)
    : IPipelineBehavior<GetCountriesQuery, ResponseResult<List<DisplayItemDto>>>
{
    private const string LanguageCodeIsNotValid = "Language is unavailable in the Pro Audio Suite application";

    public Task<ResponseResult<List<DisplayItemDto>>> Handle(GetCountriesQuery request,
        RequestHandlerDelegate<ResponseResult<List<DisplayItemDto>>> next,
        CancellationToken cancellationToken)
    {
        // A null language passes, because the language validator accepts null; a blank or unknown
        // code fails.
        if (!languageValidator.IsValid(request.Language))
            return Task.FromResult(
                ResponseResult.ValidationError<List<DisplayItemDto>>(null, LanguageCodeIsNotValid));

        return next();
    }
}
