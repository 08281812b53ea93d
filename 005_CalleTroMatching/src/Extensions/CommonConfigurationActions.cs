/*
 * Reconciles a device's production state after a matching configuration completes. It reads the
 * production state and the device state through the production context service, then, depending on
 * those states, moves the device out of SyncFailed and publishes a DeviceMatchingCompleted event.
 * The three checks run one after another against values read once at the start. A SyncFailed
 * device that has an IP address in a started production therefore passes both of the first two
 * checks.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Matching.Core.Events;
using CalleTro.Matching.Models.Extensions;
using CalleTro.Matching.Shared.Events;
using MassTransit;

namespace CalleTro.Matching.Extensions;

public static class CommonConfigurationActions
{
    public static async Task RemoveSyncFailedStateIfNeeded(
        BehaviorContext<MatchingState, MatchingConfigurationCompleted> context,
        IProductionContextService productionContextService)
    {
        var productionState = await productionContextService.GetProductionState(context.Message.ProductionId);
        var deviceState = await productionContextService.GetDeviceState(context.Message.DeviceId);

        if (productionState is ProductionState.Started &&
            deviceState is DeviceStateInProduction.SyncFailed &&
            context.Message.IpAddress is not null)
        {
            await productionContextService.ChangeDeviceState(context.Message.DeviceId, DeviceStateInProduction.Offline);

            await context.Publish<DeviceMatchingCompleted>(new DeviceMatchingCompleted(
                context.Message.ProductionId, context.Message.DeviceId, context.Message.IpAddress));
        }

        // This runs even when the first branch has already set the device to Offline, because
        // deviceState still holds the value read before that change.
        if (deviceState is DeviceStateInProduction.SyncFailed)
        {
            await productionContextService.ChangeDeviceToOffline(context.Message.DeviceId);
        }

        // A Syncing device keeps its state here. The completion event is published only when an IP
        // address is present.
        if (deviceState is DeviceStateInProduction.Syncing && context.Message.IpAddress is not null)
        {
            await context.Publish<DeviceMatchingCompleted>(new DeviceMatchingCompleted(
                context.Message.ProductionId, context.Message.DeviceId, context.Message.IpAddress));
        }
    }
}
