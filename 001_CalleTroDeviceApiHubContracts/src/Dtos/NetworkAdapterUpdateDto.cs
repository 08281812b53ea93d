namespace CalleTro.DeviceApiHub.Contracts.Dtos;

/// <summary>
/// 网络适配器更新 DTO。
/// 用于更新设备的网络适配器配置。
/// </summary>
/// <param name="AutoDiscovery">启用 DHCP 自动发现。</param>
/// <param name="Ipv4">IPv4 静态配置。</param>
public record NetworkAdapterUpdateDto(
    bool AutoDiscovery,
    Ipv4UpdateDto Ipv4);
