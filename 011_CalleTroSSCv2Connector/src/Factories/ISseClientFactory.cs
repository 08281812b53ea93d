/*
 * Abstracts the creation of ISseClient instances so callers do not construct them directly.
 */
using CalleTro.SSCv2.Interfaces;

namespace CalleTro.SSCv2Connector.Factories;

public interface ISseClientFactory
{
    ISseClient CreateSseClient();
}
