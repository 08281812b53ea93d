/*
 * Deletes orphaned audio links for a base station, given the device IP and the base station
 * record.
 */
using System.Threading.Tasks;

using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.Shared.Interfaces;

public interface IOrphanedAudioLinksService
{
    Task DeleteOrphanedAudioLinksIfNeeded(string ipAddress, BaseStationDto baseStation);
}
