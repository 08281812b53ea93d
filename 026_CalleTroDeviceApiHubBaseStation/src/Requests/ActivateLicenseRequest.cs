/*
 * Request body for license activation on a base station: a required IP address and a required
 * code.
 */
using System.ComponentModel.DataAnnotations;

namespace CalleTro.DeviceApiHub.BaseStation.Requests
{
    public class ActivateLicenseRequest
    {
        /// <inheritdoc cref="Entities.BaseStation.IpAddress"/>
        [Required]
        public string IpAddress { get; set; } = string.Empty;

        [Required]
        public string Code { get; set; } = string.Empty;
    }
}
