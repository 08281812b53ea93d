/*
 * Compares a production's base-station audio inputs and outputs with those read from the device,
 * index by index, and returns one AudioInterruptionResult for each entry that differs. Only
 * entries present on both sides are compared. A production entry with no device entry of the same
 * index yields nothing, and so does a device entry the production lacks. Inputs may be marked Add,
 * Remove or Update; outputs are always Update.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.Matching.Contracts.Responses;
using CalleTro.Matching.Interfaces;

namespace CalleTro.Matching.Services;

public class AudioIOComparisonService : IAudioIOComparisonService
{
    public List<AudioInterruptionResult> CompareInputs(BaseStationDto productionBaseStation, List<AudioInputDto> deviceAudioInputs)
    {
        var results = new List<AudioInterruptionResult>();

        foreach (var productionInput in productionBaseStation.AudioInputs)
        {
            // SingleOrDefault throws if the device list holds two inputs with the same index.
            var deviceInput = deviceAudioInputs.SingleOrDefault(x => x.Index == productionInput.Index);
            // Name and IEM audio link must be exactly equal, while the source ignores case, so
            // sources "A" and "a" count as the same.
            if (deviceInput is null ||
                (deviceInput.IemAudioLink == productionInput.IemAudioLink && deviceInput.Name == productionInput.Name &&
                 string.Equals(deviceInput.Source, productionInput.Source, StringComparison.OrdinalIgnoreCase)))
            {
                continue;
            }

            // Links freed on the device (Remove) are sent before links newly taken (Add).
            var action = productionInput.IemAudioLink == -1 && deviceInput.IemAudioLink != -1 ? AudioInterruptionActionType.Remove
                : productionInput.IemAudioLink != -1 && deviceInput.IemAudioLink == -1 ? AudioInterruptionActionType.Add
                : AudioInterruptionActionType.Update;

            // Worked cases: production link -1 with device link 3 gives Remove; production 3 with
            // device -1 gives Add; 3 against 5, or equal links with a different name or source,
            // gives Update.
            results.Add(new AudioInterruptionResult(AudioInterruptionResultType.AudioInput, action,
                productionBaseStation.Id, productionInput.Index, "api_error_matching_audio_input_configuration_mismatch"));
        }

        return results;
    }

    public List<AudioInterruptionResult> CompareOutputs(BaseStationDto productionBaseStation, List<AudioOutputDto> deviceAudioOutputs)
    {
        var results = new List<AudioInterruptionResult>();

        foreach (var productionOutput in productionBaseStation.AudioOutputs)
        {
            // SingleOrDefault throws if the device list holds two outputs with the same index.
            var deviceOutput = deviceAudioOutputs.SingleOrDefault(x => x.Index == productionOutput.Index);
            // Command modes are compared by their Value, and a mode missing on both sides counts
            // as equal.
            if (deviceOutput is null ||
                (deviceOutput.MicAudioLink == productionOutput.MicAudioLink &&
                 deviceOutput.CommandModeAudioNetwork?.Value == productionOutput.CommandModeAudioNetwork?.Value &&
                 deviceOutput.CommandModeMadi1?.Value == productionOutput.CommandModeMadi1?.Value &&
                 deviceOutput.CommandModeMadi2?.Value == productionOutput.CommandModeMadi2?.Value))
            {
                continue;
            }

            results.Add(new AudioInterruptionResult(AudioInterruptionResultType.AudioOutput, AudioInterruptionActionType.Update,
                productionBaseStation.Id, productionOutput.Index, "api_error_matching_audio_output_configuration_mismatch"));
        }

        return results;
    }
}
