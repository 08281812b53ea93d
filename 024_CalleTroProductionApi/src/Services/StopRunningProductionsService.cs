/*
 * Runs once when the host starts. It opens a DI scope, resolves the production service from it and
 * asks that service to stop every production still running. It then logs the returned entries, or
 * logs that none were found.
 */
using CalleTro.Production.Application.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace CalleTro.Production.Api.Services;

public class StopRunningProductionsService : BackgroundService
{
    private readonly IServiceScopeFactory _serviceScopeFactory;
    private readonly ILogger<StopRunningProductionsService> _logger;

    public StopRunningProductionsService(IServiceScopeFactory serviceScopeFactory,
        ILogger<StopRunningProductionsService> logger)
    {
        _serviceScopeFactory = serviceScopeFactory;
        _logger = logger;
    }
    
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // A singleton hosted service cannot take scoped services from the root provider, so it
        // creates a scope here.
        using var scope = _serviceScopeFactory.CreateScope();

        _logger.LogInformation("Started stopping running productions");
        
        var productionService = scope.ServiceProvider.GetRequiredService<IProductionService>();
        var result = await productionService.StopRunningProductions(false);

        // Three returned entries produce one log line with those entries separated by tabs.
        if (result.Count > 0)
            _logger.LogInformation("Successfully stopped running productions [{S}]", string.Join("\t", result.ToArray()));
        else
            _logger.LogInformation("There are no running productions to stop");
    }
}
