/*
 * MediatR request and handler interfaces whose result is always wrapped in ResponseResult<T>.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using MediatR;

namespace CalleTro.BuildingBlocks.Application.Wrappers;

public interface IRequestWrapper<T> : IRequest<ResponseResult<T>>
{
}

public interface IHandlerWrapper<in TRequest, T> : IRequestHandler<TRequest, ResponseResult<T>> where TRequest : IRequestWrapper<T>
{
}
