/*
 * Turns the MobileTerminalRemovedFromProduction event into a
 * MobileTerminalRemovedFromProductionCommand carrying the base station and mobile terminal ids,
 * and sends it through MediatR. The command's result is awaited but discarded, so the consumer
 * only waits for it to finish.
 */
using MassTransit;
using CalleTro.Contracts.MobileTerminals;
using MediatR;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.MobileTerminal;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Consumers;

public class MobileTerminalRemovedFromProductionConsumer : IConsumer<MobileTerminalRemovedFromProduction>
{
    private readonly IMediator _mediator;

    public MobileTerminalRemovedFromProductionConsumer(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task Consume(ConsumeContext<MobileTerminalRemovedFromProduction> context)
    {
        var request = new MobileTerminalRemovedFromProductionCommand(context.Message.BaseStationId, context.Message.MobileTerminalId);
        await _mediator.Send(request);
    }
}
