/*
 * Form-bound holder for one uploaded file, left null when none is sent.
 */
using Microsoft.AspNetCore.Http;

namespace CalleTro.Settings.Api.Requests;

public class SettingsFileUpload
{
    public IFormFile? File { get; set; }
}
