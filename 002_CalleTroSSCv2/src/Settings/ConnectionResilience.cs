namespace CalleTro.SSCv2.Settings;

/// <summary>
/// Represents the configuration settings for application configuration.
/// </summary>
public class ConnectionResilience
{
    /// <summary>
    /// Returns the section name used in the application configuration for ConnectionResilience.
    /// </summary>
    public const string SectionName = "ConnectionResilience";

    /// <summary>
    /// Gets or sets the connection delay in seconds.
    /// </summary>
    public int ConnectionDelay { get; set; }

    /// <summary>
    /// Gets or sets the maximum number of connection retry attempts.
    /// </summary>
    public int ConnectionMaxRetryAttempts { get; set; }

    /// <summary>
    /// Gets or sets the HTTP request timeout in seconds.
    /// </summary>
    public int HttpRequestTimeOut { get; set; }

    /// <summary>
    /// Gets or sets the HTTP HealthCheck request timeout in seconds.
    /// </summary>
    public int HttpHealthCheckRequestTimeOut { get; set; }
}
