/*
 * Reports the outcome of a production restore. ProductionRestored becomes a Success notification
 * and ProductionRestorationFailed an Error notification. Each uses a key named after the event, a
 * "Software" tag and a local time stamp. Both build the same dynamic payload from the message's
 * Name.
 */
using CalleTro.Contracts.Notifications;
using CalleTro.Contracts.Notifications.Models;
using CalleTro.NotificationHub.Service.Services;
using MassTransit;

namespace CalleTro.NotificationHub.Service.Consumers;

public class NotificationProductionEventConsumer : IConsumer<ProductionRestored>, IConsumer<ProductionRestorationFailed>
{
    private readonly INotificationHubDispatcher _hubDispatcher;

    public NotificationProductionEventConsumer(INotificationHubDispatcher hubDispatcher)
    {
        _hubDispatcher = hubDispatcher;
    }

    public async Task Consume(ConsumeContext<ProductionRestored> context)
    {
        dynamic additionalParameters = new System.Dynamic.ExpandoObject();
        // The payload has two lowercase properties: name, copied from the event, and size, always
        // the literal "small". Both handlers set them identically.
        additionalParameters.name = context.Message.Name;
        additionalParameters.size = "small";
        await _hubDispatcher.SendSuccess(new NotificationParameters()
        {
            NotificationKey = "ProductionRestored", TimeStamp = DateTime.Now, AdditionalParameters = additionalParameters, Tags = new List<string>() { "Software" }
        });
    }

    public async Task Consume(ConsumeContext<ProductionRestorationFailed> context)
    {
        dynamic additionalParameters = new System.Dynamic.ExpandoObject();
        additionalParameters.name = context.Message.Name;
        additionalParameters.size = "small";
        await _hubDispatcher.SendError(new NotificationParameters()
        {
            NotificationKey = "ProductionRestorationFailed", TimeStamp = DateTime.Now, AdditionalParameters = additionalParameters, Tags = new List<string>() { "Software" }
        });
    }
}
