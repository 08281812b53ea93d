/*
 * Declares the typed operations a caller runs against a device addressed by IP, each wrapped in an
 * SscResponseResult. Reads return a deserialized object or list, while writes, deletes, bodyless
 * calls and file uploads report only a bool outcome.
 */
using CalleTro.SSCv2.BuildingBlocks;

namespace CalleTro.SSCv2Connector.Connector;

public interface ISSCv2Connector
{
    Task<SscResponseResult<T>> GetAsync<T>(string ip, int? id, string methodName, string? resourceId = null, string? subResourceId = null) where T : class;
    Task<SscResponseResult<List<T>>> GetArrayAsync<T>(string ip, string methodName) where T : new();
    Task<SscResponseResult<bool>> UpdateAsync<T>(string ip, string methodName, T data, string? resourceId, string? subResourceId) where T : class;
    Task<SscResponseResult<bool>> DeleteAsync(string ip, string methodName, int id);
    Task<SscResponseResult<bool>> CreateAsync<T>(string ip, string methodName, T data) where T : class;
    /// <summary>
    /// PostAsync and PutAsync take no payload parameter, only the IP and method name.
    /// </summary>
    Task<SscResponseResult<bool>> PostAsync(string ip, string methodName);
    Task<SscResponseResult<bool>> PutAsync(string ip, string methodName);
    Task<SscResponseResult<bool>> FileUploadAsync(string ip, string methodName, byte[] fileBytes);
}
