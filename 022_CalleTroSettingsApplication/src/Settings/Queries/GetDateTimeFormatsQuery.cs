/*
 * Lists the supported date-time format patterns as display items, completing synchronously.
 */
using CalleTro.Settings.Application.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Settings.Contracts.Dtos;
using MediatR;

namespace CalleTro.Settings.Application.Settings.Queries;

public class GetDateTimeFormatsQuery : IRequestWrapper<List<DisplayItemDto>>;

public class GetDateTimeFormatsQueryHandler(IDateTimeFormatService dateTimeFormatService)
    : IHandlerWrapper<GetDateTimeFormatsQuery, List<DisplayItemDto>>
{
    public Task<ResponseResult<List<DisplayItemDto>>> Handle(GetDateTimeFormatsQuery request, CancellationToken cancellationToken)
    {
        // Each pattern is passed as both constructor arguments, so "dd.MM.yyyy hh:mm:ss" becomes a
        // DTO holding that string twice. If the service returns null, `?? []` yields an empty
        // list.
        var items = dateTimeFormatService.GetDateTimeFormats()?.Select(x=> new DisplayItemDto(x,x)).ToList() ?? [];

        return Task.FromResult(BuildingBlocks.Contracts.Responses.ResponseResult.Ok(items));
    }
}
