/*
 * Stops the time zone list query before its handler when the language code is not supported. It
 * returns a validation error with null data and the fixed message; otherwise control passes on
 * unchanged.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Application.Settings.Queries;
using CalleTro.Settings.Contracts.Dtos;
using MediatR;

namespace CalleTro.Settings.Application.Settings.Pipelines;

public class GetTimeZonesQueryPipelineBehaviour(ILanguageValidator languageValidator)
    : IPipelineBehavior<GetTimeZonesQuery, ResponseResult<IEnumerable<DisplayItemDto>>>
{
    private const string LanguageCodeIsNotValid = "Language is unavailable in the Pro Audio Suite application";

    public Task<ResponseResult<IEnumerable<DisplayItemDto>>> Handle(GetTimeZonesQuery request,
        RequestHandlerDelegate<ResponseResult<IEnumerable<DisplayItemDto>>> next,
        CancellationToken cancellationToken)
    {
        // The validator accepts null, so a null code reaches the handler, which then asks the time
        // zone wrapper for names in that language.
        if (!languageValidator.IsValid(request.LanguageCode))
            return Task.FromResult(
                ResponseResult.ValidationError<IEnumerable<DisplayItemDto>>(null,
                    LanguageCodeIsNotValid));

        return next();
    }
}
