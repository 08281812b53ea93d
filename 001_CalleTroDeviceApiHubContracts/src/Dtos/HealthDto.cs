/*
 * Bundles a fan list with temperature and power supply readings, all null until assigned.
 */
using System.Collections.Generic;

namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class HealthDto
{
    public List<FanDto> Fans { get; set; }
    public TemperatureDto Temperature { get; set; }
    public PowerSupplyDto PowerSupply { get; set; }
}
