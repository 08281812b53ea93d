/*
 * Lists time zones for a language as display items. Each item is built from one entry of the
 * wrapper's display-name map, passing the entry's value first and its key second.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Settings.Application.Wrappers;
using CalleTro.Settings.Contracts.Dtos;
using MediatR;

namespace CalleTro.Settings.Application.Settings.Queries;

public class GetTimeZonesQuery(string languageCode)
    : IRequestWrapper<IEnumerable<DisplayItemDto>>
{
    public string LanguageCode { get; } = languageCode;
}

public class GetTimeZonesQueryHandler(ITimeZonesWrapper timeZonesWrapper)
    : IHandlerWrapper<GetTimeZonesQuery, IEnumerable<DisplayItemDto>>
{
    public Task<ResponseResult<IEnumerable<DisplayItemDto>>> Handle(GetTimeZonesQuery query,
        CancellationToken cancellationToken)
    {
        var displayItemDtos = timeZonesWrapper.GetDisplayNames(query.LanguageCode)
            ?.Select(x => new DisplayItemDto(x.Value, x.Key));


        // A null map from the wrapper becomes an empty list, so callers get a success result
        // either way.
        return Task.FromResult(ResponseResult.Ok(displayItemDtos ?? new List<DisplayItemDto>()));
    }
}
