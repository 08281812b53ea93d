/*
 * Manages server-sent event sessions on a device, with each call naming the device IP and a
 * session UUID. It can list current subscriptions, subscribe or unsubscribe a set of paths, and
 * delete the session, and each call returns a string result.
 */
using CalleTro.SSCv2.BuildingBlocks;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalleTro.SSCv2.Interfaces
{
    public interface IServerSideEventsCommunication
    {
        Task<SscResponseResult<string>> GetSubscriptionListAsync(string deviceIp, string sessionUUID);

        Task<SscResponseResult<string>> Subscribe(string deviceIp, string sessionUUID, IEnumerable<string> subscriptions);

        Task<SscResponseResult<string>> Unsubscribe(string deviceIp, string sessionUUID, IEnumerable<string> subscriptions);

        Task<SscResponseResult<string>> DeleteAsync(string deviceIp, string sessionUUID);
    }
}
