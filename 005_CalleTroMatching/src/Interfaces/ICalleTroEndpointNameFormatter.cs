/*
 * Builds endpoint URIs for routing-slip activities. The generic constraints require the activity
 * to implement the compensate or execute interface for its own argument type.
 */
using MassTransit;

namespace CalleTro.Matching.Interfaces;

public interface ICalleTroEndpointNameFormatter
{
    Uri GetCompensateEndpointUri<TActivity, TArguments>()
        where TActivity : class, ICompensateActivity<TArguments>
        where TArguments : class;

    Uri GetExecuteEndpointUri<TActivity, TArguments>()
        where TActivity : class, IExecuteActivity<TArguments>
        where TArguments : class;
}
