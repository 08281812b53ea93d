/*
 * Looks up a SequencerItem by method name and supplies the subscription path list asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalleTro.SSCv2.Interfaces
{
    public interface ICommunicationSequencer
    {
        Task<SequencerItem> GetSequencerItem(string methodName);
        Task<IEnumerable<string>> GetSubscriptionList();
    }
}
