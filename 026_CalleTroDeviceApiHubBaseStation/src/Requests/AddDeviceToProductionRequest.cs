namespace CalleTro.DeviceApiHub.BaseStation.Requests
{
    public class AddDeviceToProductionRequest
    {
        /// <inheritdoc cref="Entities.BaseStation.IpAddress"/>
        public string IpAddress { get; set; } = string.Empty;
        public string? Password { get; set; }
        /// <summary>
        /// Associated base station can be configured with pull strategy.
        /// All other base stations in production are synchronized based on push strategy.
        /// </summary>
        public bool EnablePullStrategy { get; set; } = false;
    }
}
