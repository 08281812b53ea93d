/*
 * Adapts a string-based device communication layer to typed calls: reads fetch a JSON string and
 * deserialize it, and writes serialize the object to JSON before passing it down. Both read
 * methods return early when the lower layer reports an error. Otherwise they send the outcome
 * through MapResponse, so the HTTP status decides the result kind. Update, create, bodyless post
 * and put, delete and upload calls return the lower layer's result unchanged.
 */
using CalleTro.SSCv2.BuildingBlocks;
using CalleTro.SSCv2.Interfaces;
using CalleTro.SSCv2Connector.BuildingBlocks;
using System.Text.Json;

namespace CalleTro.SSCv2Connector.Connector;

public class SSCv2Connector(IDeviceCommunicationV2 deviceCommunicationV2) : ISSCv2Connector
{
    public async Task<SscResponseResult<T>> GetAsync<T>(
       string ip,
       int? id,
       string methodName,
       string? resourceId = null,
       string? subResourceId = null)
       where T : class
    {
        SscResponseResult<string> responseResult = await deviceCommunicationV2.GetAsync(ip, id, methodName, resourceId, subResourceId);
        // When an error is reported, the raw string is never deserialized, and only the message
        // and status are mapped, with no data.
        if (responseResult.ErrorType is not SscErrorType.None)
        {
            return SscResponseResultExtensions.MapResponse<T>(responseResult.Message, responseResult.HttpError);
        }

        T? desirializedData = JsonSerializer.Deserialize<T>(responseResult.Data, DefaultJsonSettings.JsonDeserializerSettings());

        // A JSON body of "null" deserializes to null here. The status code still picks the result
        // kind, so when HttpError is null this becomes a success with no data and the
        // cannot-deserialize message.
        if (desirializedData == null)
        {
            return SscResponseResultExtensions.MapResponse<T>("api_error_cannot_deserialize_string", responseResult.HttpError);
        }
        return SscResponseResultExtensions.MapResponse<T>(responseResult.Message, responseResult.HttpError, desirializedData);
    }

    public async Task<SscResponseResult<List<T>>> GetArrayAsync<T>(
        string ip,
        string methodName)
        where T : new()
    {
        SscResponseResult<string> responseResult = await deviceCommunicationV2.GetAsync(ip, null, methodName);
        if (responseResult.ErrorType is not SscErrorType.None)
        {
            return SscResponseResultExtensions.MapResponse<List<T>>(responseResult.Message, responseResult.HttpError, data: null);
        }

        // Expects a JSON array and handles error and null results the same way as GetAsync.
        List<T>? desirializedData = JsonSerializer.Deserialize<List<T>>(responseResult.Data, DefaultJsonSettings.JsonDeserializerSettings());

        if (desirializedData == null)
        {
            return SscResponseResultExtensions.MapResponse<List<T>>("api_error_cannot_deserialize_string", responseResult.HttpError, null);
        }
        return SscResponseResultExtensions.MapResponse(responseResult.Message, responseResult.HttpError, desirializedData);
    }

    public Task<SscResponseResult<bool>> UpdateAsync<T>(string ip, string methodName, T data, string? resourceId, string? subResourceId)
            where T : class
    {
        // Uses the shared serializer settings and passes the resulting string on unchanged,
        // together with the resource identifiers.
        string serializedData = JsonSerializer.Serialize(data, DefaultJsonSettings.JsonSerializerSettings);

        return deviceCommunicationV2.UpdateAsync(ip, methodName, serializedData, resourceId, subResourceId);
    }

    public Task<SscResponseResult<bool>> DeleteAsync(string ip, string methodName, int id)
    {
        return deviceCommunicationV2.DeleteAsync(ip, methodName, id);
    }

    public Task<SscResponseResult<bool>> CreateAsync<T>(string ip, string methodName, T data)
            where T : class
    {
        string serializedData = JsonSerializer.Serialize(data, DefaultJsonSettings.JsonSerializerSettings);

        return deviceCommunicationV2.CreateAsync(ip, methodName, serializedData);
    }

    public Task<SscResponseResult<bool>> PostAsync(string ip, string methodName)
    {
        // Reuses the create call with a null body, so a bodyless POST takes the same lower-layer
        // path as CreateAsync.
        return deviceCommunicationV2.CreateAsync(ip, methodName, data: null);
    }

    public Task<SscResponseResult<bool>> PutAsync(string ip, string methodName)
    {
        // Reuses the update call in the same way, with no body and no resource identifiers.
        return deviceCommunicationV2.UpdateAsync(ip, methodName, data: null, resourceId: null, subResourceId: null);
    }

    public Task<SscResponseResult<bool>> FileUploadAsync(string ip, string methodName, byte[] fileBytes)
    {
        return deviceCommunicationV2.FileUpload(ip, methodName, fileBytes);
    }
}
