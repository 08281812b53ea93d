/*
 * Exposes wake-up notifications as an observable stream of Unit values.
 */
using System;
using System.Reactive;

namespace CalleTro.SSCv2.Interfaces
{
    public interface IWakeUpDetector
    {
        IObservable<Unit> Wakeup { get; }
    }
}
