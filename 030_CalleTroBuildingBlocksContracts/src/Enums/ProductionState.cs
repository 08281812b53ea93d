namespace CalleTro.BuildingBlocks.Contracts.Enums;

/// <summary>
/// State of a stage production. A production that has not started yet is a Draft; a running one is
/// Online (also named Started and OnAir by callers).
/// </summary>
public enum ProductionState
{
    Draft = 0,
    NotStarted = Draft,
    NotStartedYet = Draft,
    Offline,
    Online,
    Started = Online,
    OnAir = Online,
    Sync,
    Virtual
}
