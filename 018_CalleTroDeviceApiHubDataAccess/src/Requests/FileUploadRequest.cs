/*
 * Form-bound upload body carrying one optional file.
 */
using Microsoft.AspNetCore.Http;

namespace CalleTro.DeviceApiHub.DataAccess.Requests;

public class FileUploadRequest
{
    public IFormFile? File { get; set; }
}
