/*
 * Kinds of database change; Upsert is 0, so an unset value reads as Upsert.
 */
namespace CalleTro.BuildingBlocks.Contracts.Enums;

public enum DbOperationType
{
    Upsert,
    Delete
}
