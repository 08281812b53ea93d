/*
 * Adds a base station, identified by IP address, to a stage production and returns the device's
 * Id. AddToProduction runs a chain of helpers inside the base class's CheckForExceptions wrapper.
 * Each check helper returns null to let the chain continue, or a finished failure response that is
 * returned at once. The first check validates the production and any duplicate IP, the second
 * confirms that no other instance uses the device, and the third sets a usage mark for
 * solo-control productions. After the checks, the device is configured through the chosen
 * strategy. Its production state is recorded, a server-sent-events connection is opened, and a
 * success notification is published on the bus.
 */
using System.Dynamic;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Contracts.Notifications.Generic;
using CalleTro.DeviceApiHub.BaseStation.Managers;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Base;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using CalleTro.Production.Shared.Contracts;
using CalleTro.Production.Shared.Entities;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public class AddBaseStationToProductionService : DeviceBaseCreator, IAddBaseStationToProductionService
{
	private readonly IDeviceApiHubRepository _deviceApiHubRepository;
	private readonly IProductionContextService _productionContextService;
	private readonly IStageProductionView _stageProductionView;
	private readonly IBaseStationSseManager _baseStationSseManager;
	private readonly BaseStationConfigurationStrategyFactory _baseStationConfigurationStrategyFactory;
	private readonly IBus _busPublisher;
	private readonly IUsageMarkCommunicationService _usageMarkCommunicationService;

	public AddBaseStationToProductionService(
		IDeviceApiHubRepository deviceApiHubRepository,
		IProductionContextService productionContextService,
		IStageProductionView stageProductionView,
		IBaseStationSseManager baseStationSseManager,
		BaseStationConfigurationStrategyFactory baseStationConfigurationStrategyFactory,
		IBus busPublisher,
		IUsageMarkCommunicationService usageMarkCommunicationService,
		ILogger<AddBaseStationToProductionService> logger) : base(logger)
	{
		_deviceApiHubRepository = deviceApiHubRepository;
		_productionContextService = productionContextService;
		_stageProductionView = stageProductionView;
		_baseStationSseManager = baseStationSseManager;
		_baseStationConfigurationStrategyFactory = baseStationConfigurationStrategyFactory;
		_busPublisher = busPublisher;
		_usageMarkCommunicationService = usageMarkCommunicationService;
	}

	public Task<ResponseResult<int>> AddToProduction(
		int productionId,
		string ipAddress,
		ConfigurationStrategy strategy)
	{
		return CheckForExceptions(async () =>
		{
			// Validation runs first, so usage marks are only touched for an existing, non-virtual
			// production that does not already hold this IP.
			ResponseResult<int>? response = await ValidateRequestData(productionId, ipAddress);
			if (response != null)
			{
				return response;
			}

			response = await CheckDeviceUsage(ipAddress);
			if (response != null)
			{
				return response;
			}

			response = await SetUsageMarkIfSoloControlSet(productionId, ipAddress);
			if (response != null)
			{
				return response;
			}

			ResponseResult<BaseStationDto> configResult = await ConfigureBaseStation(ipAddress, productionId, strategy);
			// A Success result with null Data is also treated as failure, and the configuration's
			// message is reused.
			if (configResult.ErrorType != ErrorType.Success || configResult.Data == null)
			{
				return ResponseResult.Fail<int>(configResult.Message);
			}

			BaseStationDto baseStation = configResult.Data;
			return await ConnectAndFinalize(baseStation, productionId);
		});
	}

	/// <summary>
	/// A failed lookup is passed through with its original error type, message and HTTP error. A
	/// successful lookup returning true means another instance holds the device.
	/// </summary>
	private async Task<ResponseResult<int>?> CheckDeviceUsage(string ipAddress)
	{
		ResponseResult<bool> deviceInUse = await _usageMarkCommunicationService.IsUsedByOtherInstance(ipAddress);
		if (deviceInUse.ErrorType != ErrorType.Success)
		{
			return ResponseResult.MapResponse<int>(deviceInUse.ErrorType, deviceInUse.Message, deviceInUse.GetHttpError());
		}

		if (deviceInUse.Data)
		{
			return ResponseResult.Fail<int>("api_error_authentication_device_not_free");
		}

		return null;
	}

	private async Task<ResponseResult<int>?> SetUsageMarkIfSoloControlSet(int productionId, string ipAddress)
	{
		// The flag is nullable, and only an explicit true sets the mark. Null and false both skip
		// it and let the chain continue.
		bool? soloControlFlag = await _stageProductionView.GetStageProductionSoloControlFlag(productionId);
		if (soloControlFlag == true)
		{
			bool usageMarkSet = await _usageMarkCommunicationService.SetUsageMarkSingleDevice(ipAddress);
			if (!usageMarkSet)
			{
				return ResponseResult.Fail<int>("api_error_usage_mark_cannot_be_set");
			}
		}

		return null;
	}

	private async Task<ResponseResult<BaseStationDto>> ConfigureBaseStation(
		string ipAddress,
		int productionId,
		ConfigurationStrategy strategy)
	{
		// The strategy value picks the configuration implementation from the factory, and its
		// result is returned unchanged.
		return await _baseStationConfigurationStrategyFactory.GetStrategy(strategy).Configure(ipAddress, productionId);
	}

	private async Task<ResponseResult<int>> ConnectAndFinalize(BaseStationDto baseStation, int productionId)
	{
		// Removes, in place, every allowed frequency that lists at least one electronic key
		// requirement. For example, with three allowed frequencies of which one has a requirement,
		// two remain.
		baseStation.RfRestrictions.AllowedFreq.RemoveAll(af =>
			af.ElectronicKeyRequirements.Length > 0);
		// The state is recorded as BasicConfigured and Sync before the connection is attempted, so
		// this entry is written even when opening the connection fails.
		await _productionContextService.AddOrUpdateDeviceInProductionState(
			baseStation.Serial,
			baseStation.Id,
			productionId,
			DeviceStateInProduction.BasicConfigured,
			ProductionState.Sync);

		ResponseResult<bool> connectionResult = await _baseStationSseManager.OpenConnection(
			baseStation.IpAddress, baseStation.Id);

		// Only a connection failure stops here, and it is mapped into an int response with the
		// same error details.
		if (connectionResult.ErrorType != ErrorType.Success)
		{
			return ResponseResult.MapResponse<int>(
				connectionResult.ErrorType, 
				connectionResult.Message, 
				connectionResult.GetHttpError());
		}

		// The ExpandoObject makes the payload carry exactly the keys size, baseStationName and
		// productionId under those lowercase names.
		dynamic notificationData = new ExpandoObject();
		notificationData.size = "small";
		notificationData.baseStationName = baseStation.DeviceName;
		notificationData.productionId = productionId;

		await _busPublisher.Publish(SuccessNotification.Create("AddDeviceViaIpSuccess", notificationData));

		// The device Id from the configured DTO is the service's success result.
		return ResponseResult.Ok<int>(baseStation.Id);
	}

	private async Task<ResponseResult<int>?> ValidateRequestData(int productionId, string ipAddress)
	{
		// Zero and negative ids are rejected before any lookup takes place.
		if (productionId <= 0)
		{
			return ResponseResult.ValidationError<int>(-1, 
				"api_error_production_id_is_not_valid");
		}

		StageProduction? stageProduction =
			await _stageProductionView.GetStageProductionById(productionId);

		if (stageProduction == null)
		{
			return ResponseResult.NotFound<int>("api_error_production_was_not_found");
		}

		// Virtual productions are refused, because the device can only be added while the
		// production is in sync.
		if (await _productionContextService.IsProductionVirtual(productionId))
		{
			_logger.LogError("AddDeviceToStageProductionPipelineBehaviour: No record found in ProductionSync Db with productionId = {ProductionId} and ProductionState is Offline, request.IpAddress: {IpAddress}", productionId, ipAddress);
			return ResponseResult.ValidationError<int>(-1,
				"api_error_production_must_be_in_sync");
		}

		return await ValidateDeviceInProduction(productionId, ipAddress);
	}

	private async Task<ResponseResult<int>?> ValidateDeviceInProduction(int productionId, string ipAddress)
	{
		List<BaseStationDto> devices =
			await _deviceApiHubRepository.GetBaseStationsByProductionId(productionId);
		// A production with no base stations cannot contain a duplicate, so the chain continues.
		if (devices.Count == 0)
		{
			return null;
		}

		// The IP is compared by exact string equality. SingleOrDefault throws
		// InvalidOperationException if two stations in the production share this IP.
		BaseStationDto? device = devices.SingleOrDefault(x => x.IpAddress == ipAddress);
		if (device != null)
		{
			return ResponseResult.ValidationError<int>(
				-1,
				"api_error_device_with_given_device_id_already_exists_in_production");
		}
		return null;
	}
}
