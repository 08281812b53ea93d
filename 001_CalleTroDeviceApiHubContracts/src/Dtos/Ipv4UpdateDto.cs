/*
 * IPv4 settings the device reports after a network adapter change; the fields are those of IpV4.
 */
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class Ipv4UpdateDto : IpV4;
