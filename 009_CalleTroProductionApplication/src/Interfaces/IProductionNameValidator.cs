/*
 * Checks a proposed production name and returns the outcome as a ResponseResult of string.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.Production.Application.Interfaces;

public interface IProductionNameValidator
{
    public Task<ResponseResult<string>> ValidateAsync(string name);
}
