/*
 * Audio changes; Reconfigure and Reassign share values with Update and RfChannelChange.
 */
namespace CalleTro.Matching.Contracts.Responses;

public enum AudioInterruptionActionType
{
    Add = 0,
    Remove = 1,
    Update = 2,
    Unassign = 3,
    RfChannelChange = 4,
    Reconfigure = Update,
    Reassign = RfChannelChange,
}
