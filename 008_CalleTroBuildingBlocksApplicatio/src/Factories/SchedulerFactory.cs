/*
 * Exposes Rx's default scheduler through an interface so callers can substitute another scheduler.
 */
using System.Reactive.Concurrency;

namespace CalleTro.BuildingBlocks.Application.Factories;

public interface ISchedulerFactory
{
    IScheduler Default { get; }
}

public class SchedulerFactory : ISchedulerFactory
{
    public IScheduler Default => Scheduler.Default;
}
