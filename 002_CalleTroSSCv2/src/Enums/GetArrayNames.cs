// ReSharper disable InconsistentNaming

namespace CalleTro.SSCv2.Enums;

/// <summary>
/// Its single constant has the same value as GetMethodNames.GetAudioLink.
/// </summary>
public static class GetArrayNames
{
    public const string GetAudioLinks = "AudioLinks";
}
