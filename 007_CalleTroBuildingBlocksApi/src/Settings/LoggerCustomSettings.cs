/*
 * Holds the request paths whose bodies ApiHttpLoggingMiddleware leaves out of its log.
 */
using System.Collections.Generic;

namespace CalleTro.BuildingBlocks.Api.Settings;

public class LoggerCustomSettings
{
    public const string SectionName = "SkippedLoggerPaths";

    public List<string> SkippedLoggerPaths { get; set; }
}
