using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using CalleTro.SSCv2.Interfaces;
using CalleTro.SSCv2.ServerSentEvents;
using CalleTro.SSCv2.Settings;
using Microsoft.Extensions.Options;

namespace CalleTro.SSCv2.Services;

/// <summary>
/// Detects that the machine woke up from sleep: it checks the clock every check interval and
/// signals a wake-up when more time than the interval plus the trigger offset has passed since the
/// previous check.
/// </summary>
public class WakeUpDetector : IWakeUpDetector
{
    public WakeUpDetector(IOptions<WakeUpDetectionSettings> options, IScheduler scheduler, IDateProvider dateProvider)
    {
        var interval = TimeSpan.FromSeconds(options.Value.WakeUpCheckIntervalInSeconds);
        var trigger = interval + TimeSpan.FromSeconds(options.Value.WakeUpCheckTriggerOffSetInSeconds);

        Wakeup = Observable.Interval(interval, scheduler)
            .Select(_ => dateProvider.GetCurrentDate())
            .Buffer(2, 1)
            .Where(checks => checks.Count == 2 && checks[1] - checks[0] > trigger)
            .Select(_ => Unit.Default);
    }

    public IObservable<Unit> Wakeup { get; }
}
