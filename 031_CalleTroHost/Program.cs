// The program's start: one web program that hosts the modules, their hubs and the message bus.
using CalleTro.BuildingBlocks.Api;
using CalleTro.BuildingBlocks.Api.ModuleIntegration;
using CalleTro.BuildingBlocks.Api.Settings;
using CalleTro.BuildingBlocks.Api.Utils;
using CalleTro.BuildingBlocks.Application;
using MassTransit;
using Microsoft.Extensions.Options;
using Serilog;

var builder = WebApplication.CreateBuilder(args);
Log.Logger = new LoggerConfiguration().ReadFrom.Configuration(builder.Configuration).CreateLogger();
builder.Services.AddSerilog();
builder.Services.AddSingleton(Log.Logger);
builder.Services.Configure<LoggerCustomSettings>(builder.Configuration);

builder.Services.RegisterTokenAccess();

builder.Services.AddSingleton<IPostConfigureOptions<Microsoft.AspNetCore.Mvc.MvcOptions>, ModuleRoutingMvcOptionsPostConfigure>();
builder.Services.AddControllers();
builder.Services.AddSignalR();

builder.Services.AddMassTransit(bus =>
{
    bus.UsingInMemory((context, cfg) => cfg.ConfigureEndpoints(context));
});

var app = builder.Build();

app.UseMiddleware<CustomExceptionHandler>();
app.UseMiddleware<ApiHttpLoggingMiddleware>();
app.UseMiddleware<RequestTokenHandler>();

foreach (var module in app.Services.GetServices<Module>())
    module.Startup.ConfigureModule(app, app.Environment);

app.MapControllers();

app.Run();

public partial class Program
{
}
