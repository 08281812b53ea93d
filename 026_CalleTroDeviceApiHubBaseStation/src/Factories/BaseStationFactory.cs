/*
 * Builds a placeholder BaseStationDto for a production: 32 audio inputs and 32 audio outputs
 * indexed 0 to 31, with empty pairable-device and mobile-terminal lists and the name "Unnamed
 * device".
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;
using System.Collections.Generic;

namespace CalleTro.DeviceApiHub.BaseStation.Factories;

public class BaseStationFactory : IBaseStationFactory
{
    public BaseStationDto CreateMockBaseStation(int productionId)
    {
        var audioInputs = new List<AudioInputDto>();
        // Each input gets only its index, and every other field stays at its default.
        for (int i = 0; i < 32; i++)
        {
            var newAudioInput = new AudioInputDto
            {
                Index = i
            };

            audioInputs.Add(newAudioInput);
        }

        var audioOutputs = new List<AudioOutputDto>();
        for (int i = 0; i < 32; i++)
        {
            // MicAudioLink -1 leaves the output unlinked, and all three command modes start as
            // OFF, so output i=5 has Index 5 and no link.
            var newAudioOutput = new AudioOutputDto
            {
                Index = i,
                MicAudioLink = -1,
                CommandModeAudioNetwork = new CommandModeType(CommandMode.OFF),
                CommandModeMadi1 = new CommandModeType(CommandMode.OFF),
                CommandModeMadi2 = new CommandModeType(CommandMode.OFF)
            };

            audioOutputs.Add(newAudioOutput);
        }

        return new BaseStationDto
        {
            ProductionId = productionId,
            DeviceName = "Unnamed device",
            AudioInputs = audioInputs,
            PairableDevices = new List<PairableDeviceDto>(),
            AudioOutputs = audioOutputs,
            MobileTerminals = new List<MobileTerminalDto>()
        };
    }
}
