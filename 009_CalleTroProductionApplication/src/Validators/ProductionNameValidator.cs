using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Production.Application.Interfaces;

namespace CalleTro.Production.Application.Validators;

/// <summary>
/// Checks a production name and returns it unchanged when it is valid; otherwise it returns a
/// validation error holding an error key.
/// </summary>
public class ProductionNameValidator : IProductionNameValidator
{
    private const string NameEmpty = "api_error_production_name_cannot_be_null_or_empty";
    private const string NameExists = "api_error_production_name_already_exists";

    private readonly IStageProductionRepository _repository;

    public ProductionNameValidator(IStageProductionRepository repository)
    {
        _repository = repository;
    }

    public async Task<ResponseResult<string>> ValidateAsync(string name)
    {
        // Null, empty and whitespace-only names are rejected first, so the repository is queried
        // only for names with content.
        if (string.IsNullOrWhiteSpace(name))
            return ResponseResult.ValidationError<string>(NameEmpty);

        // The repository decides whether the name exists; the name is passed exactly as given,
        // without trimming.
        if (await _repository.IsNameExists(name))
            return ResponseResult.ValidationError<string>(NameExists);

        return ResponseResult.Ok(name);
    }
}
