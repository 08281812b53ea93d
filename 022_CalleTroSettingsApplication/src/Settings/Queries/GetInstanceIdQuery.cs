/*
 * A request with no input whose wrapped response carries a single string.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using MediatR;

namespace CalleTro.Settings.Application.Settings.Queries;

public class GetInstanceIdQuery : IRequestWrapper<string>;
