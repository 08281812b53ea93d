using CalleTro.Matching.Interfaces;
using MassTransit;

namespace CalleTro.Matching.Services;

/// <summary>
/// Addresses of the activity endpoints, named by the same formatter that the bus gives them (the one
/// registered, else MassTransit's default, as ConfigureEndpoints does).
/// </summary>
public class CalleTroEndpointNameFormatter(IEndpointNameFormatter? registeredFormatter = null) : ICalleTroEndpointNameFormatter
{
    private readonly IEndpointNameFormatter endpointNameFormatter = registeredFormatter ?? DefaultEndpointNameFormatter.Instance;

    public Uri GetCompensateEndpointUri<TActivity, TArguments>()
        where TActivity : class, ICompensateActivity<TArguments>
        where TArguments : class
    {
        return new Uri($"queue:{endpointNameFormatter.CompensateActivity<TActivity, TArguments>()}");
    }

    public Uri GetExecuteEndpointUri<TActivity, TArguments>()
        where TActivity : class, IExecuteActivity<TArguments>
        where TArguments : class
    {
        return new Uri($"queue:{endpointNameFormatter.ExecuteActivity<TActivity, TArguments>()}");
    }
}
