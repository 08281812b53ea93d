/*
 * Gives SSE event handlers a shared first step: look up the base station named by the message's
 * BaseStationId, then either pass it to the subclass's Handle or, when the repository returns
 * null, log that and call an overridable missing-station hook. The generic form gets a payload
 * already typed as TData from SseEventHandler<TData> and returns no status. The non-generic form
 * implements ISseEventHandler directly, reports success as a bool and turns any exception into
 * false.
 */
using System;
using System.Threading.Tasks;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

/// <summary>
/// Subclasses override the three-argument Handle, and the base station passed to it is never null.
/// </summary>
public abstract class BaseStationSseEventHandler<TData> : SseEventHandler<TData>
{
    /// <summary>
    /// Structured-log template whose two placeholders are filled in order with the fixed source
    /// name and the message's BaseStationId.
    /// </summary>
    private const string MissingBaseStationInDb = "{Source}: Base station with {Id} could not be found in db";
    protected readonly IDeviceApiHubRepository _deviceApiHubRepository;

    protected BaseStationSseEventHandler(ILogger logger, 
        IDeviceApiHubRepository deviceApiHubRepository) : base(logger)
    {
        _deviceApiHubRepository = deviceApiHubRepository;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, TData data)
    {
        var baseStation = await _deviceApiHubRepository.GetBaseStation(sseMessage.BaseStationId);
        if (baseStation == null)
        {
            await HandleMissingBaseStationInternal(sseMessage, data);
            return;
        }

        await Handle(sseMessage, data, baseStation);
    }

    private async Task HandleMissingBaseStationInternal(MessageReceivedEventArgs sseMessage, TData data)
    {
        _logger.LogInformation(MissingBaseStationInDb, "SseMessageProcessor", sseMessage.BaseStationId);

        // Without an override the hook returns false, so an unhandled missing station logs both
        // the information line and the error line.
        var result = await HandleMissingBaseStation(sseMessage, data);
        
        if (!result)
        {
            _logger.LogError("{Source}: Handling of SSE message not successful. Device Ip:{DeviceIp}",
                "SseMessageProcessor", sseMessage.DeviceIp);
        }
    }

    protected abstract Task Handle(MessageReceivedEventArgs sseMessage, TData data, BaseStationDto baseStation);

    protected virtual Task<bool> HandleMissingBaseStation(MessageReceivedEventArgs sseMessage, TData data)
    {
        // Override in derived classes to handle missing base station scenario
        return Task.FromResult(false);
    }
}

public abstract class BaseStationSseEventHandler : ISseEventHandler
{
    private const string MissingBaseStationInDb = "{Source}: Base station with {Id} could not be found in db";
    protected readonly ILogger _logger;
    protected readonly IDeviceApiHubRepository _deviceApiHubRepository;

    protected BaseStationSseEventHandler(ILogger logger, 
        IDeviceApiHubRepository deviceApiHubRepository)
    {
        _logger = logger;
        _deviceApiHubRepository = deviceApiHubRepository;
    }

    /// <summary>
    /// Any exception from the lookup, the missing-station hook or the subclass Handle is caught and
    /// logged here, so callers get false rather than an exception.
    /// </summary>
    public async Task<bool> Handle(MessageReceivedEventArgs sseMessage)
    {
        try
        {
            var baseStation = await _deviceApiHubRepository.GetBaseStation(sseMessage.BaseStationId);
            if (baseStation == null)
            {
                // The hook's result becomes the return value: true when a subclass handled the
                // missing station, false otherwise.
                return await HandleMissingBaseStationInternal(sseMessage);
            }

            await Handle(sseMessage, baseStation);
            return true;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error handling SSE message");
            return false;
        }
    }

    private async Task<bool> HandleMissingBaseStationInternal(MessageReceivedEventArgs sseMessage)
    {
        _logger.LogInformation(MissingBaseStationInDb, "SseMessageProcessor", sseMessage.BaseStationId);

        var result = await HandleMissingBaseStation(sseMessage);
        
        if (!result)
        {
            _logger.LogError("{Source}: Handling of SSE message not successful. Device Ip:{DeviceIp}",
                "SseMessageProcessor", sseMessage.DeviceIp);
            return false;
        }
        return true;
    }

    protected abstract Task Handle(MessageReceivedEventArgs sseMessage, BaseStationDto baseStation);

    /// <summary>
    /// Return true from an override to mark the message as handled even though no base station is
    /// stored.
    /// </summary>
    protected virtual Task<bool> HandleMissingBaseStation(MessageReceivedEventArgs sseMessage)
    {
        // Override in derived classes to handle missing base station scenario
        return Task.FromResult(false);
    }

}
