/*
 * Brings an archived production back into the active store. The handler fetches the archive entry
 * and deserializes its JSON content into an archive DTO. It then gets a free name, creates a new
 * production from the archived devices and icon, saves it, deletes the archive entry and publishes
 * a restored message. Any exception inside the try is logged, reported on the bus as a failed
 * restoration, and turned into a failure response.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Contracts.Notifications;
using CalleTro.Production.Application.Dtos;
using CalleTro.Production.Application.Extensions;
using CalleTro.Production.Application.Interfaces;
using CalleTro.Production.Shared.Entities;    
using MassTransit;
using MediatR;
using Microsoft.Extensions.Logging;
using System;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace CalleTro.Production.Application.Commands
{
    public class RestoreProductionCommand : IRequestWrapper<StageProductionDto>
    {
        public int Id { get; set; }

        public RestoreProductionCommand(int id)
        {
            Id = id;
        }
    }

    public class RestoreStageProductionCommandHandler : IHandlerWrapper<RestoreProductionCommand, StageProductionDto>
    {
        private readonly IStageProductionRepository _repository;
        private readonly IProductionService _service;
        private readonly IArchiveService _archiveService;
        private readonly ILogger<RestoreStageProductionCommandHandler> _logger;
        private readonly IBus _busPublisher;

        private const string RestorationFailed = "Could not restore production";
        public RestoreStageProductionCommandHandler(IStageProductionRepository repository, IProductionService service, IBus busPublisher, IArchiveService archiveService,
            ILogger<RestoreStageProductionCommandHandler> logger)
        {
            _repository = repository;
            _service = service;
            _busPublisher = busPublisher;
            _archiveService = archiveService;
            _logger = logger;
        }

        public async Task<ResponseResult<StageProductionDto>> Handle(RestoreProductionCommand request, CancellationToken cancellationToken)
        {
            var responseArchiveObj = await _archiveService.GetById(request.Id);
            // An error kind other than None and a missing payload both count as failure; the
            // archive service's own message is passed back.
            if (responseArchiveObj.ErrorType != ErrorType.None || responseArchiveObj.Data == null)
            {
                return ResponseResult.Fail<StageProductionDto>(responseArchiveObj.Message);
            }
            try
            {
                // System.Text.Json returns null when the content is the JSON literal null, which
                // is handled just below; malformed content throws and lands in the catch.
                var archiveProduction = JsonSerializer.Deserialize<StageProductionArchiveDto>(responseArchiveObj.Data.Content);
                if (archiveProduction == null)
                {
                    return ResponseResult.Fail<StageProductionDto>("api_error_production_was_not_found");
                }
                var availableName = await _service.GetStageProductionAvailableName(archiveProduction.Name);

                var stageProduction = new StageProduction(availableName, archiveProduction.Devices, archiveProduction.Icon, false);
                await _repository.AddStageProduction(stageProduction);
                // The archive entry is deleted only after the new production is saved, so a save
                // that throws leaves the archive entry in place.
                await _archiveService.DeleteFromArchive(request.Id);
                // The message carries the archived name, which can differ from the name the
                // production was saved under.
                await _busPublisher.Publish(new ProductionRestored(archiveProduction.Name), cancellationToken);
                return ResponseResult.Ok(stageProduction.MapToStageProductionDto());
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error while handling RestoreProductionCommand");
                // Data was checked for null before the try, so its name can be read here even when
                // deserialization failed.
                await _busPublisher.Publish(new ProductionRestorationFailed(responseArchiveObj.Data.Name), cancellationToken);
                return ResponseResult.Fail<StageProductionDto>(RestorationFailed);
            }
        }
    }
}
