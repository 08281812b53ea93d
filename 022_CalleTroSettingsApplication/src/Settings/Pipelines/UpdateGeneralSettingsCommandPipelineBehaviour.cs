/*
 * Validates a full general settings update before the handler runs. It checks, in order, the body,
 * language, country, time zone and date format, and returns the first failure as a validation
 * error. Country and time zone are looked up in the given language, so the language is tested
 * first. Every failure except the null-body case echoes the submitted DTO back.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Application.Settings.Commands;
using CalleTro.Settings.Contracts.Dtos;
using MediatR;

namespace CalleTro.Settings.Application.Settings.Pipelines;

public class UpdateGeneralSettingsCommandPipelineBehaviour(
    ILanguageValidator languageValidator,
    ITimeZoneValidator timeZoneValidator,
    ICountryValidator countryValidator,
    IDateTimeFormatValidator dateTimeFormatValidator)
    : IPipelineBehavior<UpdateGeneralSettingsCommand, ResponseResult<GeneralSettingsDto>>
{
    private const string LanguageCodeIsNotValid = "Language is unavailable in the Pro Audio Suite application";
    private const string TimeZoneIsNotValid = "Time zone id or language code is incorrect";
    private const string CountryCodeIsNotValid = "Country code or language code is incorrect";
    private const string DateTimeFormatIsNotValid = "DateTime format is incorrect";
    private const string RequestIsNull = "Request is null";

    public Task<ResponseResult<GeneralSettingsDto>> Handle(UpdateGeneralSettingsCommand request,
        RequestHandlerDelegate<ResponseResult<GeneralSettingsDto>> next,
        CancellationToken cancellationToken)
    {
        // A null command or body ends the pipeline at once; the null-conditional access keeps this
        // from throwing, and the error carries null data.
        if (request?.RequestDto == null)
            return Task.FromResult(
                ResponseResult.ValidationError<GeneralSettingsDto>(request?.RequestDto, RequestIsNull));

        if (!languageValidator.IsValid(request.RequestDto.LanguageCode))
            return Task.FromResult(
                ResponseResult.ValidationError(request.RequestDto, LanguageCodeIsNotValid));

        // The country and time zone validators reject a blank language code, so a request with a
        // null language passes the language check above but fails here.
        if (!countryValidator.IsValid(request.RequestDto.CountryCode, request.RequestDto.LanguageCode))
            return Task.FromResult(
                ResponseResult.ValidationError(request.RequestDto, CountryCodeIsNotValid));

        if (!timeZoneValidator.IsValid(request.RequestDto.TimeZoneId, request.RequestDto.LanguageCode))
            return Task.FromResult(
                ResponseResult.ValidationError(request.RequestDto, TimeZoneIsNotValid));

        // The date format must exactly match one of the format service's entries, including case.
        if (!dateTimeFormatValidator.IsValid(request.RequestDto.DateFormat))
            return Task.FromResult(
                ResponseResult.ValidationError(request.RequestDto, DateTimeFormatIsNotValid));

        return next();
    }
}
