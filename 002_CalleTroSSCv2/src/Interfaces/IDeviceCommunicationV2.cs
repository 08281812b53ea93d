/*
 * Declares asynchronous create, read, update, delete and file upload calls against a device
 * addressed by IP and method name. Reads return a string payload and writes return a bool, each
 * wrapped in SscResponseResult; resource and sub-resource ids are optional and default to null.
 */
using CalleTro.SSCv2.BuildingBlocks;
using System.Threading.Tasks;

namespace CalleTro.SSCv2.Interfaces
{
    public interface IDeviceCommunicationV2
    {
        Task<SscResponseResult<string>> GetAsync(string deviceIp, int? id,  string methodName, string resourceId = null, string subResourceId = null);

        Task<SscResponseResult<bool>> CreateAsync(string deviceIp, string methodName, string data = null);

        Task<SscResponseResult<bool>> UpdateAsync(string deviceIp, string methodName, string data = null, string resourceId = null, string subResourceId = null);

        Task<SscResponseResult<bool>> DeleteAsync(string deviceIp, string methodName, int id);
       
        Task<SscResponseResult<bool>> FileUpload(string deviceIp, string methodName, byte[] data);
        
    }
}
