// The program's start: one web program that hosts the modules, their hubs and the message bus.
using CalleTro.BuildingBlocks.Api;
using CalleTro.BuildingBlocks.Api.ModuleIntegration;
using CalleTro.BuildingBlocks.Api.Settings;
using CalleTro.BuildingBlocks.Api.Utils;
using CalleTro.BuildingBlocks.Application;
using CalleTro.DeviceApiHub.Extensions;
using CalleTro.Matching;
using CalleTro.NotificationHub.Service.Extensions;
using CalleTro.Production.Api.Extensions;
using CalleTro.Production.Api.Hub;
using CalleTro.Settings.Api.Extensions;
using MassTransit;
using Microsoft.Extensions.Options;
using Serilog;

var builder = WebApplication.CreateBuilder(args);
// The static Serilog logger is built from configuration first, so logging works during the rest of
// startup, and the same instance is then registered as a singleton for classes that take Serilog's
// ILogger directly.
Log.Logger = new LoggerConfiguration().ReadFrom.Configuration(builder.Configuration).CreateLogger();
builder.Services.AddSerilog();
builder.Services.AddSingleton(Log.Logger);
// LoggerCustomSettings binds against the whole configuration root, not a section, so its
// properties are read from top-level keys.
builder.Services.Configure<LoggerCustomSettings>(builder.Configuration);

builder.Services.RegisterTokenAccess();

// As a post-configure step, this runs after every Configure of MvcOptions, including those that
// AddControllers adds, whatever the registration order.
builder.Services.AddSingleton<IPostConfigureOptions<Microsoft.AspNetCore.Mvc.MvcOptions>, ModuleRoutingMvcOptionsPostConfigure>();
builder.Services.AddControllers();
// Each module is registered under a name; the device hub and Matching below both use devicemodule.
builder.Services.AddModule<CalleTro.Settings.Api.Startup>(builder.Configuration, "settingsmodule");
builder.Services.AddModule<CalleTro.NotificationHub.Service.Startup>(builder.Configuration, "notificationmodule");
builder.Services.AddModule<CalleTro.Production.Api.Startup>(builder.Configuration, "productionmodule");
builder.Services.AddProductionSwagger();
// The device module takes its MediatR handlers and sub-controllers from the loaded CalleTro.DeviceApiHub* assemblies.
foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "CalleTro.DeviceApiHub*.dll"))
    System.Reflection.Assembly.Load(System.Reflection.AssemblyName.GetAssemblyName(file));
// This comes after the loading loop, so the DeviceApiHub assemblies are already loaded into the
// process when this call runs.
builder.Services.AddModuleWithSubControllers<CalleTro.DeviceApiHub.Startup>(builder.Configuration, "devicemodule", "CalleTro.DeviceApiHub");
builder.Services.AddModule<CalleTro.Matching.Startup>(builder.Configuration, "devicemodule");
builder.Services.AddSignalR();

// The in-memory transport keeps every message inside this process and does not persist it, and
// ConfigureEndpoints gives each consumer registered in this lambda its own receive endpoint.
builder.Services.AddMassTransit(bus =>
{
    bus.AddConsumer<CalleTro.NotificationHub.Service.Consumers.NotificationEventConsumer>();
    bus.AddConsumer<CalleTro.NotificationHub.Service.Consumers.NotificationProductionEventConsumer>();
    bus.AddConsumer<CalleTro.DeviceApiHub.Application.Consumers.ProductionStartedEventConsumer>();
    bus.AddConsumer<CalleTro.DeviceApiHub.Application.Consumers.ProductionDeletedEventProductionConsumer>();
    bus.AddConsumer<CalleTro.DeviceApiHub.BaseStation.Application.Consumers.BaseStationRemovedFromProductionConsumer>();
    bus.AddConsumer<CalleTro.DeviceApiHub.BaseStation.Application.Consumers.DeviceMatchingCompletedConsumer>();
    bus.AddConsumer<CalleTro.DeviceApiHub.BaseStation.Application.Consumers.MobileTerminalRemovedFromProductionConsumer>();
    bus.AddConsumer<CalleTro.Production.Application.Consumers.NewDeviceEventConsumer>();
    bus.AddConsumer<CalleTro.Production.Application.Consumers.MobileTerminalAddedEventConsumer>();
    bus.AddConsumer<CalleTro.Production.Application.Consumers.MobileTerminalUnpairedEventConsumer>();
    bus.AddConsumer<CalleTro.Production.Application.Consumers.ProductionRemoveMobileTerminalsEventConsumer>();
    bus.AddMatching();
    bus.UsingInMemory((context, cfg) => cfg.ConfigureEndpoints(context));
});

var app = builder.Build();

// The logging middleware buffers the response body and drops the buffer when an exception passes
// it, so the exception handler answers inside it (outside, a BusinessException ended as an empty 500).
app.UseMiddleware<ApiHttpLoggingMiddleware>();
// Middleware runs in registration order, so this handler also catches exceptions thrown by
// RequestTokenHandler, the modules' middleware and the controllers.
app.UseMiddleware<CustomExceptionHandler>();
app.UseMiddleware<RequestTokenHandler>();

// Each Module in the container adds its own pipeline steps here, after the three shared
// middlewares (so they run inside them) and before the endpoints are mapped.
foreach (var module in app.Services.GetServices<Module>())
    module.Startup.ConfigureModule(app, app.Environment);

app.UseSwagger();
app.MapControllers();
// Four SignalR hubs are mapped next to the controllers, which needs the AddSignalR call above.
app.MapDeviceApiHub();
app.MapSettingsHub();
app.MapNotificationHub();
app.MapProductionHub();

// Run blocks until the host shuts down.
app.Run();

public partial class Program
{
}
