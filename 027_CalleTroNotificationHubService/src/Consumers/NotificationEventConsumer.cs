/*
 * Turns bus messages into live notifications. Each handler either builds NotificationParameters
 * itself (for the software-update and export-failure events) or forwards the parameters carried by
 * a generic Info, Success, Warning or Error message. It then hands them to the dispatcher injected
 * at construction. The severity is set by which dispatcher Send method is called, not by anything
 * inside the parameters.
 */
using CalleTro.Contracts.Notifications;
using CalleTro.Contracts.Notifications.Generic;
using CalleTro.Contracts.Notifications.Models;
using CalleTro.NotificationHub.Service.Services;
using MassTransit;

namespace CalleTro.NotificationHub.Service.Consumers;

public class NotificationEventConsumer
    : IConsumer<ISoftwareUpdateDownloaded>, // super type first!
        IConsumer<StageProductionExportFailed>,
        IConsumer<InfoNotification>,
        IConsumer<SuccessNotification>,
        IConsumer<WarningNotification>,
        IConsumer<ErrorNotification>
{
    private readonly INotificationHubDispatcher _hubDispatcher;

    public NotificationEventConsumer(INotificationHubDispatcher hubDispatcher)
    {
        _hubDispatcher = hubDispatcher;
    }

    public async Task Consume(ConsumeContext<ISoftwareUpdateDownloaded> context)
    {
        // The incoming message content is never read. Only a fixed key, the local time stamp and a
        // "Software" tag are sent, at Info severity.
        await _hubDispatcher.SendInfo(new NotificationParameters()
        {
            NotificationKey = "SoftwareUpdate", TimeStamp = DateTime.Now, Tags = new List<string>()
        {
            "Software"

        }
        });
    }
    
    public async Task Consume(ConsumeContext<StageProductionExportFailed> context)
    {
        // ExpandoObject attaches the failure text as an ErrorMessage property without a dedicated
        // type. The message's Message field becomes that value, and the notification goes out at
        // Error severity.
        dynamic additionalParameters = new System.Dynamic.ExpandoObject();
        additionalParameters.ErrorMessage = context.Message.Message;
        await _hubDispatcher.SendError(new NotificationParameters()
        {
            NotificationKey = "ExportFailed", TimeStamp = DateTime.Now, AdditionalParameters = additionalParameters, Tags = new List<string>()
            {
                "Software"

            }
        });

    }

    public async Task Consume(ConsumeContext<InfoNotification> context)
    {
        // A message with null Parameters is dropped quietly, with no save, no broadcast and no
        // exception. The consume therefore completes normally. The same check guards the other
        // three generic handlers below.
        if (context.Message.Parameters == null)
        {
            return;
        }
        await _hubDispatcher.SendInfo(context.Message.Parameters);

    }

    public async Task Consume(ConsumeContext<SuccessNotification> context)
    {
        if (context.Message.Parameters == null)
        {
            return;
        }
        await _hubDispatcher.SendSuccess(context.Message.Parameters);
    }

    public async Task Consume(ConsumeContext<WarningNotification> context)
    {
        if (context.Message.Parameters == null)
        {
            return;
        }
        await _hubDispatcher.SendWarning(context.Message.Parameters);
    }

    public async Task Consume(ConsumeContext<ErrorNotification> context)
    {
        if (context.Message.Parameters == null)
        {
            return;
        }
        await _hubDispatcher.SendError(context.Message.Parameters);
    }
     
}
